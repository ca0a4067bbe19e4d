/*
 * Solver identifiers: None is zero, shapes and tip run 1 to 9, financial solvers 10 to 14, and
 * LastSolverIndexPlus1 is 15, one past the last.
 */
namespace Valsara.Advantage.Enums
{
	public enum Solvers
	{
		None        = 0,
		Circle      = 1,
		Cone        = 2,
		Cube        = 3,
		Cylinder     = 4,
		RectangularBox  = 5,
		Sphere        = 6,
		TriangleOblique   = 7,
		TriangleRight   = 8,
		TipCalculator = 9,
		FinInvestFutureVal = 10,
		FinInvestRequiredOneTime = 11,
		FinInvestRequiredPeriodic = 12,
		FinLoanGeneral = 13,
		FinLoanMonthlyPay = 14,
		LastSolverIndexPlus1 = 15
	}
}
