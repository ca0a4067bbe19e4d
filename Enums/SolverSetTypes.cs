/*
 * Tells general solvers from financial ones; Solvers is the zero default.
 */
namespace Valsara.Advantage.Enums
{
	public enum SolverSetTypes
	{
		Solvers		= 0,
		Financial	= 1
	}
}
