using System;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Solvers
{
	using Solvers = Valsara.Advantage.Enums.Solvers;

	// SKELETON (issue SOLVERS fills the solvers).
	/// <summary>
	/// A set of solvers on one page, one shown at a time, driven by the keypad it is handed.
	/// </summary>
	public class SolverSet : Control
	{
		private Solvers[] solverTypes;
		private SolverBaseControl[] solvers;
		private int selected;

		/// <summary>Raised when another solver is selected.</summary>
		public event EventHandler SolverSelected;
		/// <summary>Raised with the field's DimensionalValue as sender to convert it.</summary>
		public event EventHandler ConvertValue;

		public SolverSet(CalcImageKeypad keypad, SolverSetTypes setType, Solvers defaultSolver, Solvers[] solverTypes)
		{
			this.solverTypes = solverTypes;
			solvers = new SolverBaseControl[solverTypes.Length];
			for (int i = 0; i < solverTypes.Length; i++)
				solvers[i] = new SolverBaseControl(solverTypes[i]);
		}

		/// <summary>The solver types, in menu order.</summary>
		public Solvers[] SolverTypes
		{
			get {return solverTypes;}
		}

		/// <summary>The solver controls.</summary>
		public SolverBaseControl[] Solvers
		{
			get {return solvers;}
		}

		/// <summary>The solver shown.</summary>
		public SolverBaseControl SelectedSolver
		{
			get {return solvers[selected];}
		}

		/// <summary>Selects the solver of the CalcMenuItem clicked.</summary>
		public void HandleMenuItem_Click(object sender, EventArgs e)
		{
			selected = ((CalcMenuItem)sender).index;
			if (SolverSelected != null)
				SolverSelected(this, EventArgs.Empty);
		}
	}
}
