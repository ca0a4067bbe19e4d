using System;

namespace Valsara.Advantage.Solvers
{
	/// <summary>
	/// One field of a solver: its name, its value (null while empty), and whether the user set
	/// it (Known) or the solver computed it.
	/// </summary>
	public class SolverField
	{
		/// <summary>Label of the field.</summary>
		public string Name;
		/// <summary>Value of the field, or null.</summary>
		public DimensionalValue DimensionalValue;
		/// <summary>Set by the user rather than computed.</summary>
		public bool Known;

		public SolverField(string name)
		{
			Name = name;
		}
	}

	/// <summary>
	/// Carries the field whose value was set.
	/// </summary>
	public class SolverFieldEventArgs : EventArgs
	{
		/// <summary>The field.</summary>
		public SolverField Field;

		public SolverFieldEventArgs(SolverField field)
		{
			Field = field;
		}
	}
}
