using System;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Solvers
{
	using Solvers = Valsara.Advantage.Enums.Solvers;

	// SKELETON (issue SOLVERS fills the fields, pads, labels and the computing).
	/// <summary>
	/// One solver: its fields, the pad naming them and a label for each value.
	/// </summary>
	public class SolverBaseControl : Control
	{
		private Solvers solverType;
		private SolverField[] fields = new SolverField[0];

		public SolverBaseControl(Solvers solverType)
		{
			this.solverType = solverType;
			Name = Names.GetName(solverType);
		}

		/// <summary>Which solver this is.</summary>
		public Solvers SolverType
		{
			get {return solverType;}
		}

		/// <summary>The fields, in pad order.</summary>
		public SolverField[] Fields
		{
			get {return fields;}
		}

		/// <summary>Saves the field values to the data folder.</summary>
		public void SaveValues()
		{
		}
	}
}
