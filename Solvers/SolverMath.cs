using System;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Solvers
{
	using Solvers = Valsara.Advantage.Enums.Solvers;

	/// <summary>
	/// The fields of each solver and the relations between them. Values are SI numbers (m, m^2,
	/// m^3, rad, a percent as its fraction); a relation fills an empty field once all its inputs
	/// are filled, and the relations are tried again until none fills another.
	/// </summary>
	internal class SolverMath
	{
		private double[] v;
		private bool[] has;
		private bool changed;
		private bool geometry;
		private static readonly double[] tipRates = new double[] {0.1, 0.15, 0.2, 0.25, 0.3};

		private SolverMath(double[] v, bool[] has, bool geometry)
		{
			this.v = v;
			this.has = has;
			this.geometry = geometry;
		}

		/// <summary>
		/// "Name|kind" per row, in pad order; kinds: L length, A area, V volume, G angle, N plain
		/// number, M money, P percent. A leading '=' marks a row that is only computed.
		/// </summary>
		public static string[] Fields(Solvers s)
		{
			switch (s)
			{
				case Solvers.Circle:
					return new string[] {"Radius|L", "Diameter|L", "Circumference|L", "Circle Area|A", "Chord|L",
						"Sector Angle|G", "Arc Length|L", "Middle Ordinate|L", "Inner Ordinate|L", "Sector (Pie) Area|A", "Segment Area|A"};
				case Solvers.Cone:
					return new string[] {"Radius|L", "Diameter|L", "Height|L", "Side Length|L", "Angle with Vertical|G",
						"Volume|V", "Cone Area|A", "Bottom Area|A"};
				case Solvers.Cube:
					return new string[] {"Side Length|L", "Diagonal Length|L", "Volume|V", "Area|A"};
				case Solvers.Cylinder:
					return new string[] {"Radius|L", "Diameter|L", "Height|L", "Volume|V", "Cylinder Area|A", "One End Area|A"};
				case Solvers.RectangularBox:
					return new string[] {"Width|L", "Depth|L", "Height|L", "Diagonal Length|L", "Volume|V", "Area|A"};
				case Solvers.Sphere:
					return new string[] {"Radius|L", "Diameter|L", "Volume|V", "Area|A"};
				case Solvers.TriangleOblique:
					return new string[] {"Side A|L", "Side B|L", "Side C|L", "Angle a|G", "Angle b|G", "Angle c|G", "Area|A"};
				case Solvers.TriangleRight:
					return new string[] {"Run|L", "Rise|L", "Slope Length|L", "Angle to Vertical|G", "Angle to Horizontal|G",
						"Tangent of b|N", "Pitch|N", "Area|A"};
				case Solvers.TipCalculator:
					return new string[] {"Total Bill Amount|M", "=10% Tip|M", "=Total with 10% Tip|M", "=15% Tip|M",
						"=Total with 15% Tip|M", "=20% Tip|M", "=Total with 20% Tip|M", "=25% Tip|M", "=Total with 25% Tip|M",
						"=30% Tip|M", "=Total with 30% Tip|M"};
				case Solvers.FinInvestFutureVal:
					return new string[] {"Initial Investment|M", "Periodic Investment|M", "Interest|P", "Periods|N", "=Future Value|M"};
				case Solvers.FinInvestRequiredOneTime:
					return new string[] {"Desired Future Value|M", "Interest|P", "Periods|N", "=Required Initial Investment|M"};
				case Solvers.FinInvestRequiredPeriodic:
					return new string[] {"Desired Future Value|M", "Interest|P", "Compound Periods|N", "=Required Periodic Investment|M"};
				case Solvers.FinLoanGeneral:
					return new string[] {"Loan Amount|M", "Interest|P", "Payment Periods|N", "Payment Amount|M",
						"=Total Payments|M", "=Total Interest|M"};
				case Solvers.FinLoanMonthlyPay:
					return new string[] {"Loan Amount|M", "Interest Rate|P", "Term|N", "No. of Payments|N", "=Monthly Payment|M",
						"=Total Payments|M", "=Total Interest|M"};
				default:
					return new string[0];
			}
		}

		/// <summary>
		/// How many fields may be set at once (more would over-determine the solver), and a group
		/// of rows of which at most cap may be set together (each fixes the same measure).
		/// </summary>
		public static int Freedom(Solvers s, out int[] group, out int cap)
		{
			cap = 1;
			group = new int[0];
			switch (s)
			{
				case Solvers.Circle:			group = new int[] {0, 1, 2, 3};	return 2;
				case Solvers.Cone:				group = new int[] {0, 1, 7};	return 2;
				case Solvers.Cube:				return 1;
				case Solvers.Cylinder:			group = new int[] {0, 1, 5};	return 2;
				case Solvers.RectangularBox:	return 3;
				case Solvers.Sphere:			return 1;
				case Solvers.TriangleOblique:	group = new int[] {3, 4, 5};	cap = 2;	return 3;
				case Solvers.TriangleRight:		group = new int[] {3, 4, 5, 6};	return 2;
				default:						return Fields(s).Length;
			}
		}

		/// <summary>
		/// Fills every empty field that follows from the filled ones.
		/// </summary>
		public static void Solve(Solvers s, double[] v, bool[] has)
		{
			SolverMath m = new SolverMath(v, has, s < Solvers.TipCalculator);
			do
			{
				m.changed = false;
				m.Relations(s);
			}
			while (m.changed);
		}

		/// <summary>True when the target is empty and every input is filled.</summary>
		private bool Can(int target, params int[] inputs)
		{
			if (has[target])
				return false;
			foreach (int i in inputs)
			{
				if (!has[i])
					return false;
			}
			return true;
		}

		/// <summary>Fills the field unless the result is no number (or a negative measure).</summary>
		private void Put(int target, double x)
		{
			if (Double.IsNaN(x) || Double.IsInfinity(x) || (geometry && x < 0))
				return;
			v[target] = x;
			has[target] = true;
			changed = true;
		}

		private void Relations(Solvers s)
		{
			switch (s)
			{
				case Solvers.Circle:
					// R, D, circumference, area; chord C, sector angle a, arc A, middle ordinate M,
					// inner ordinate I, sector area, segment area.
					if (Can(0, 1)) Put(0, v[1] / 2);
					if (Can(0, 2)) Put(0, v[2] / (2 * Math.PI));
					if (Can(0, 3)) Put(0, Math.Sqrt(v[3] / Math.PI));
					if (Can(0, 4, 5)) Put(0, v[4] / (2 * Math.Sin(v[5] / 2)));
					if (Can(0, 6, 5)) Put(0, v[6] / v[5]);
					if (Can(0, 7, 5)) Put(0, v[7] / (1 - Math.Cos(v[5] / 2)));
					if (Can(0, 9, 5)) Put(0, Math.Sqrt(2 * v[9] / v[5]));
					if (Can(0, 4, 7)) Put(0, (v[4] * v[4] / 4 + v[7] * v[7]) / (2 * v[7]));
					if (Can(1, 0)) Put(1, 2 * v[0]);
					if (Can(2, 0)) Put(2, 2 * Math.PI * v[0]);
					if (Can(3, 0)) Put(3, Math.PI * v[0] * v[0]);
					if (Can(7, 0, 8)) Put(7, v[0] - v[8]);
					if (Can(5, 0, 4)) Put(5, 2 * Math.Asin(v[4] / (2 * v[0])));
					if (Can(5, 0, 6)) Put(5, v[6] / v[0]);
					if (Can(5, 0, 7)) Put(5, 2 * Math.Acos(1 - v[7] / v[0]));
					if (Can(5, 0, 9)) Put(5, 2 * v[9] / (v[0] * v[0]));
					if (Can(4, 0, 5)) Put(4, 2 * v[0] * Math.Sin(v[5] / 2));
					if (Can(6, 0, 5)) Put(6, v[0] * v[5]);
					if (Can(7, 0, 5)) Put(7, v[0] * (1 - Math.Cos(v[5] / 2)));
					if (Can(8, 0, 7)) Put(8, v[0] - v[7]);
					// pR²(a/360) with a in degrees is R²a/2 with a in radians.
					if (Can(9, 0, 5)) Put(9, v[0] * v[0] * v[5] / 2);
					if (Can(10, 9, 4, 8)) Put(10, v[9] - v[4] * v[8] / 2);
					break;
				case Solvers.Cone:
					// R, D, height H, side length L, angle a with the vertical, volume, side area,
					// bottom area.
					if (Can(0, 1)) Put(0, v[1] / 2);
					if (Can(0, 7)) Put(0, Math.Sqrt(v[7] / Math.PI));
					if (Can(0, 2, 4)) Put(0, v[2] * Math.Tan(v[4]));
					if (Can(0, 3, 4)) Put(0, v[3] * Math.Sin(v[4]));
					if (Can(0, 3, 2)) Put(0, Math.Sqrt(v[3] * v[3] - v[2] * v[2]));
					if (Can(0, 5, 2)) Put(0, Math.Sqrt(3 * v[5] / (Math.PI * v[2])));
					if (Can(0, 6, 3)) Put(0, v[6] / (Math.PI * v[3]));
					if (Can(1, 0)) Put(1, 2 * v[0]);
					if (Can(7, 0)) Put(7, Math.PI * v[0] * v[0]);
					if (Can(2, 0, 3)) Put(2, Math.Sqrt(v[3] * v[3] - v[0] * v[0]));
					if (Can(2, 0, 4)) Put(2, v[0] / Math.Tan(v[4]));
					if (Can(2, 0, 5)) Put(2, 3 * v[5] / (Math.PI * v[0] * v[0]));
					if (Can(3, 0, 6)) Put(3, v[6] / (Math.PI * v[0]));
					if (Can(3, 0, 2)) Put(3, Math.Sqrt(v[0] * v[0] + v[2] * v[2]));
					if (Can(4, 0, 2)) Put(4, Math.Atan2(v[0], v[2]));
					if (Can(5, 0, 2)) Put(5, Math.PI * v[0] * v[0] * v[2] / 3);
					if (Can(6, 0, 3)) Put(6, Math.PI * v[0] * v[3]);
					break;
				case Solvers.Cube:
					// side A, diagonal D = A*sqrt(3), volume, area.
					if (Can(0, 1)) Put(0, v[1] / Math.Sqrt(3));
					if (Can(0, 2)) Put(0, Math.Pow(v[2], 1.0 / 3));
					if (Can(0, 3)) Put(0, Math.Sqrt(v[3] / 6));
					if (Can(1, 0)) Put(1, v[0] * Math.Sqrt(3));
					if (Can(2, 0)) Put(2, v[0] * v[0] * v[0]);
					if (Can(3, 0)) Put(3, 6 * v[0] * v[0]);
					break;
				case Solvers.Cylinder:
					// R, D, height H, volume, whole area 2pR(R+H), one end area.
					if (Can(0, 1)) Put(0, v[1] / 2);
					if (Can(0, 5)) Put(0, Math.Sqrt(v[5] / Math.PI));
					if (Can(0, 3, 2)) Put(0, Math.Sqrt(v[3] / (Math.PI * v[2])));
					if (Can(0, 4, 2)) Put(0, (Math.Sqrt(v[2] * v[2] + 2 * v[4] / Math.PI) - v[2]) / 2);
					if (Can(1, 0)) Put(1, 2 * v[0]);
					if (Can(5, 0)) Put(5, Math.PI * v[0] * v[0]);
					if (Can(2, 0, 3)) Put(2, v[3] / (Math.PI * v[0] * v[0]));
					if (Can(2, 0, 4)) Put(2, v[4] / (2 * Math.PI * v[0]) - v[0]);
					if (Can(3, 0, 2)) Put(3, Math.PI * v[0] * v[0] * v[2]);
					if (Can(4, 0, 2)) Put(4, 2 * Math.PI * v[0] * (v[0] + v[2]));
					break;
				case Solvers.RectangularBox:
					// sides A, B, C, diagonal D, volume ABC, area 2(AB+AC+BC); any side from the
					// other two and one of D, volume, area.
					for (int i = 0; i < 3; i++)
					{
						int j = (i + 1) % 3, k = (i + 2) % 3;
						if (Can(i, j, k, 3)) Put(i, Math.Sqrt(v[3] * v[3] - v[j] * v[j] - v[k] * v[k]));
						if (Can(i, j, k, 4)) Put(i, v[4] / (v[j] * v[k]));
						if (Can(i, j, k, 5)) Put(i, (v[5] / 2 - v[j] * v[k]) / (v[j] + v[k]));
					}
					if (Can(3, 0, 1, 2)) Put(3, Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]));
					if (Can(4, 0, 1, 2)) Put(4, v[0] * v[1] * v[2]);
					if (Can(5, 0, 1, 2)) Put(5, 2 * (v[0] * v[1] + v[0] * v[2] + v[1] * v[2]));
					break;
				case Solvers.Sphere:
					// R, D, volume 4pR³/3, area 4pR².
					if (Can(0, 1)) Put(0, v[1] / 2);
					if (Can(0, 2)) Put(0, Math.Pow(3 * v[2] / (4 * Math.PI), 1.0 / 3));
					if (Can(0, 3)) Put(0, Math.Sqrt(v[3] / (4 * Math.PI)));
					if (Can(1, 0)) Put(1, 2 * v[0]);
					if (Can(2, 0)) Put(2, 4 * Math.PI * v[0] * v[0] * v[0] / 3);
					if (Can(3, 0)) Put(3, 4 * Math.PI * v[0] * v[0]);
					break;
				case Solvers.TriangleOblique:
					// sides A, B, C (rows 0-2) and the angles a, b, c opposite them (rows 3-5).
					for (int i = 0; i < 3; i++)
					{
						int j = (i + 1) % 3, k = (i + 2) % 3;
						// two angles give the third
						if (Can(i + 3, j + 3, k + 3)) Put(i + 3, Math.PI - v[j + 3] - v[k + 3]);
						// SSS by the law of cosines
						if (Can(i + 3, i, j, k)) Put(i + 3, Math.Acos((v[j] * v[j] + v[k] * v[k] - v[i] * v[i]) / (2 * v[j] * v[k])));
						// SAS by the law of cosines
						if (Can(i, j, k, i + 3)) Put(i, Math.Sqrt(v[j] * v[j] + v[k] * v[k] - 2 * v[j] * v[k] * Math.Cos(v[i + 3])));
						// ASA and AAS by the law of sines
						if (Can(i, i + 3, j, j + 3)) Put(i, v[j] * Math.Sin(v[i + 3]) / Math.Sin(v[j + 3]));
						if (Can(i, i + 3, k, k + 3)) Put(i, v[k] * Math.Sin(v[i + 3]) / Math.Sin(v[k + 3]));
					}
					if (Can(6, 0, 1, 2))
					{
						// Heron
						double p = (v[0] + v[1] + v[2]) / 2;
						Put(6, Math.Sqrt(p * (p - v[0]) * (p - v[1]) * (p - v[2])));
					}
					break;
				case Solvers.TriangleRight:
					// run A, rise B, slope C, angle a to vertical, angle b to horizontal, tan b = B/A,
					// pitch 12B/A, area AB/2.
					if (Can(2, 0, 1)) Put(2, Math.Sqrt(v[0] * v[0] + v[1] * v[1]));
					if (Can(1, 0, 2)) Put(1, Math.Sqrt(v[2] * v[2] - v[0] * v[0]));
					if (Can(0, 1, 2)) Put(0, Math.Sqrt(v[2] * v[2] - v[1] * v[1]));
					if (Can(1, 0, 7)) Put(1, 2 * v[7] / v[0]);
					if (Can(0, 1, 7)) Put(0, 2 * v[7] / v[1]);
					if (Can(4, 3)) Put(4, Math.PI / 2 - v[3]);
					if (Can(5, 6)) Put(5, v[6] / 12);
					if (Can(4, 5)) Put(4, Math.Atan(v[5]));
					if (Can(4, 0, 1)) Put(4, Math.Atan2(v[1], v[0]));
					if (Can(0, 7, 4)) Put(0, Math.Sqrt(2 * v[7] / Math.Tan(v[4])));
					if (Can(1, 0, 4)) Put(1, v[0] * Math.Tan(v[4]));
					if (Can(0, 1, 4)) Put(0, v[1] / Math.Tan(v[4]));
					if (Can(0, 2, 4)) Put(0, v[2] * Math.Cos(v[4]));
					if (Can(3, 4)) Put(3, Math.PI / 2 - v[4]);
					if (Can(5, 4)) Put(5, Math.Tan(v[4]));
					if (Can(6, 5)) Put(6, 12 * v[5]);
					if (Can(7, 0, 1)) Put(7, v[0] * v[1] / 2);
					break;
				case Solvers.TipCalculator:
					// RA bill; each tip is RA times its rate, each total the bill plus that tip.
					for (int i = 0; i < tipRates.Length; i++)
					{
						if (Can(2 * i + 1, 0)) Put(2 * i + 1, v[0] * tipRates[i]);
						if (Can(2 * i + 2, 0, 2 * i + 1)) Put(2 * i + 2, v[0] + v[2 * i + 1]);
					}
					break;
				case Solvers.FinInvestFutureVal:
					// =RA*(1+RC)^RD+RB*(((1+RC)^RD-1)/RC); at no interest RA+RB*RD.
					if (Can(4, 0, 1, 2, 3))
						Put(4, (v[2] == 0) ? v[0] + v[1] * v[3]
							: v[0] * Math.Pow(1 + v[2], v[3]) + v[1] * ((Math.Pow(1 + v[2], v[3]) - 1) / v[2]));
					break;
				case Solvers.FinInvestRequiredOneTime:
					// =RA/(1+RB)^RC
					if (Can(3, 0, 1, 2)) Put(3, v[0] / Math.Pow(1 + v[1], v[2]));
					break;
				case Solvers.FinInvestRequiredPeriodic:
					// =RA*(RB/((1+RB)^RC-1)); at no interest RA/RC.
					if (Can(3, 0, 1, 2)) Put(3, (v[1] == 0) ? v[0] / v[2] : v[0] * (v[1] / (Math.Pow(1 + v[1], v[2]) - 1)));
					break;
				case Solvers.FinLoanGeneral:
					// payment RD (when not given) = RA*RB/(1-(1+RB)^-RC); =RC*RD; =RE-RA
					if (Can(3, 0, 1, 2)) Put(3, (v[1] == 0) ? v[0] / v[2] : v[0] * v[1] / (1 - Math.Pow(1 + v[1], -v[2])));
					if (Can(4, 2, 3)) Put(4, v[2] * v[3]);
					if (Can(5, 4, 0)) Put(5, v[4] - v[0]);
					break;
				case Solvers.FinLoanMonthlyPay:
					// RD = 12 x term RC (years); =(RA*(RB/12))/(1-(1+(RB/12))^(-12*RC)); =RE*RD; =RF-RA
					if (Can(3, 2)) Put(3, 12 * v[2]);
					if (Can(4, 0, 1, 2))
					{
						double r = v[1] / 12;
						Put(4, (r == 0) ? v[0] / (12 * v[2]) : (v[0] * r) / (1 - Math.Pow(1 + r, -12 * v[2])));
					}
					if (Can(5, 4, 3)) Put(5, v[4] * v[3]);
					if (Can(6, 5, 0)) Put(6, v[5] - v[0]);
					break;
			}
		}
	}
}
