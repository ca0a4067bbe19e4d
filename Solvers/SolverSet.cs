using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Solvers
{
	using Solvers = Valsara.Advantage.Enums.Solvers;

	/// <summary>
	/// A set of solvers on one page, one shown at a time, driven by the keypad it is handed. It
	/// lays itself out below that keypad, across the width of the keypad's parent.
	/// </summary>
	public class SolverSet : Control
	{
		private Solvers[] solverTypes;
		private SolverBaseControl[] solvers;
		private int selected;
		private SolverSetTypes setType;

		/// <summary>Raised when another solver is selected.</summary>
		public event EventHandler SolverSelected;
		/// <summary>Raised with the field's DimensionalValue as sender to convert it.</summary>
		public event EventHandler ConvertValue;

		public SolverSet(CalcImageKeypad keypad, SolverSetTypes setType, Solvers defaultSolver, Solvers[] solverTypes)
		{
			this.solverTypes = solverTypes;
			this.setType = setType;
			int width = (keypad.Parent != null) ? keypad.Parent.ClientSize.Width : keypad.Width;
			int height = 0;
			solvers = new SolverBaseControl[solverTypes.Length];
			for (int i = 0; i < solverTypes.Length; i++)
			{
				solvers[i] = new SolverBaseControl(solverTypes[i]);
				solvers[i].Width = width;
				solvers[i].Parent = this;
				height = Math.Max(height, solvers[i].Height);
				if (solverTypes[i] == defaultSolver)
					selected = i;
			}
			Bounds = new Rectangle(0, keypad.Bottom, width, height);
			ShowSelected();
			keypad.KeypadKeyPressed += new ImageKeypadEventHandler(keypad_KeypadKeyPressed);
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

		private void ShowSelected()
		{
			for (int i = 0; i < solvers.Length; i++)
				solvers[i].Visible = (i == selected);
		}

		/// <summary>
		/// Selects the solver of the CalcMenuItem clicked; it is the one shown first next time.
		/// </summary>
		public void HandleMenuItem_Click(object sender, EventArgs e)
		{
			App.KeyClick();
			selected = ((CalcMenuItem)sender).index;
			ShowSelected();
			if (setType == SolverSetTypes.Financial)
				App.Settings.DefaultFinancial = solverTypes[selected];
			else
				App.Settings.DefaultSolver = solverTypes[selected];
			if (SolverSelected != null)
				SolverSelected(this, EventArgs.Empty);
		}

		/// <summary>
		/// The solver keys: set the selected field from X, recall it into X, clear the solver,
		/// convert the field's units.
		/// </summary>
		private void keypad_KeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			SolverBaseControl solver = SelectedSolver;
			DimensionalValue value = solver.SelectedField.DimensionalValue;
			switch (e.Key)
			{
				case KeyCommands.KeySolverSet:
					App.Engine.FinishEntry();
					solver.SetValue(App.Engine.X);
					break;
				case KeyCommands.KeySolverRecall:
					if (value != null)
						App.RecallValue(value);
					break;
				case KeyCommands.KeyClear:
					solver.Clear();
					break;
				case KeyCommands.KeyConvertUnits:
					if (value != null && ConvertValue != null)
						ConvertValue(value, EventArgs.Empty);
					solver.Invalidate(true);
					break;
			}
		}
	}
}
