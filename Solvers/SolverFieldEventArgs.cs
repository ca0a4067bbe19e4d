/*
 * Delegate signature for handlers that receive a sender and a SolverFieldEventArgs.
 */
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Solvers
{
	public delegate void SolverFieldValueSet(object sender, SolverFieldEventArgs e);
}
