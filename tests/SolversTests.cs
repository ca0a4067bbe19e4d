/*
 * Checks the solver and financial pages by building each SolverSet on a plain form as the main
 * window does, with a keypad of its own. Values are entered as a user would: the value goes into
 * X, a row is tapped, and the Set key copies it in. Expected fields are compared in their shown
 * unit to two decimals. The unit system is forced to SI first. Dispose restores the default solver
 * settings, because selecting a solver in Build changes them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Solvers;
using Xunit;
using SolverKind = Valsara.Advantage.Enums.Solvers;

namespace Valsara.Advantage.Tests
{
	public class SolversTests : IDisposable
	{
		private readonly Form form = new Form();
		private CalcImageKeypad keypad;

		public SolversTests()
		{
			TestData.Fresh();
			App.stackValues.Clear();
			App.Settings.UnitSystem = UnitSystems.SI;
			form.ClientSize = new Size(240, 500);
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			App.Settings.DefaultSolver = SolverKind.Circle;
			App.Settings.DefaultFinancial = SolverKind.TipCalculator;
		}

		/// <summary>
		/// Menu order of the two sets; a kind's index here is the menu index Build passes.
		/// </summary>
		private static readonly SolverKind[] Geometry = {SolverKind.Circle, SolverKind.Cone, SolverKind.Cube, SolverKind.Cylinder,
			SolverKind.RectangularBox, SolverKind.Sphere, SolverKind.TriangleOblique, SolverKind.TriangleRight};
		private static readonly SolverKind[] Financial = {SolverKind.TipCalculator, SolverKind.FinInvestFutureVal,
			SolverKind.FinInvestRequiredOneTime, SolverKind.FinInvestRequiredPeriodic, SolverKind.FinLoanGeneral, SolverKind.FinLoanMonthlyPay};

		// Built as frmMain builds its solver pages; the named solver picked from the menu.
		private SolverSet Build(SolverKind kind)
		{
			bool fin = Array.IndexOf(Financial, kind) >= 0;
			// Financial kinds get the financial keypad and set type, the rest the solver ones; the
			// set starts on the stored default, and the menu click then switches it to kind.
			keypad = new CalcImageKeypad(form, fin ? KeypadIndex.Financial : KeypadIndex.Solver, 40, 0);
			form.Controls.Add(keypad);
			SolverKind[] kinds = fin ? Financial : Geometry;
			SolverSet set = new SolverSet(keypad, fin ? SolverSetTypes.Financial : SolverSetTypes.Solvers,
				fin ? App.Settings.DefaultFinancial : App.Settings.DefaultSolver, kinds);
			form.Controls.Add(set);
			set.HandleMenuItem_Click(new CalcMenuItem(Names.GetName(kind), Array.IndexOf(kinds, kind)), EventArgs.Empty);
			return set;
		}

		/// <summary>
		/// Rows are 18 px tall, so row r is hit at its centre, y = r*18+9; row 5 gives y 99.
		/// </summary>
		private static void Tap(SolverBaseControl solver, int row)
		{
			CalcListImagePad pad = solver.Controls.OfType<CalcListImagePad>().First();
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 10, row * 18 + 9, 0);
			foreach (string m in new[] {"OnMouseDown", "OnMouseUp"})
				typeof(CalcListImagePad).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pad, new object[] {e});
		}

		// Puts value (in unit; "" = a plain number) in X, taps the row and presses Set.
		private void Set(SolverSet set, int row, double value, string unit)
		{
			// The amount is set in the given unit, not SI, so 10 ft means ten feet.
			DimensionalValue dv = new DimensionalValue(0, TestData.Unit(unit), false, 0, true);
			dv.SetValueForCurrentUnits(value, false);
			App.Engine.RecallValue(dv);
			Tap(set.SelectedSolver, row);
			TestData.Press(keypad, KeyCommands.KeySolverSet);
		}

		private static void Expect(SolverSet set, int row, double value, string unit)
		{
			DimensionalValue dv = set.SelectedSolver.Fields[row].DimensionalValue;
			Assert.Equal(unit, dv.UnitSymbol);
			// Precision 2 rounds both values to two decimals before comparing.
			Assert.Equal(value, dv.Value, 2);
		}

		[Fact]
		public void CircleFromRadiusAndOverDeterminedSets()
		{
			SolverSet set = Build(SolverKind.Circle);
			Assert.True(set.Visible && set.SelectedSolver.Visible && set.Top == keypad.Bottom && set.Width == 240);
			Set(set, 0, 2, "m");
			// Radius 2 m gives diameter 4, circumference 4π = 12.566 and area π·2² = 12.566 m²;
			// the chord row stays empty until an angle is known.
			Expect(set, 1, 4, "m");
			Expect(set, 2, 12.566, "m");
			Expect(set, 3, 12.566, "m^2");
			Assert.Null(set.SelectedSolver.Fields[4].DimensionalValue);
			// a sector angle of 90 deg: chord, arc, ordinates, sector and segment
			Set(set, 5, 90, "deg");
			// At 90°: chord 2√2 = 2.828, arc π = 3.142, 2 − √2 = 0.586, √2 = 1.414, sector π =
			// 3.142 m², segment π − 2 = 1.142 m².
			Expect(set, 4, 2.828, "m");
			Expect(set, 6, 3.142, "m");
			Expect(set, 7, 0.586, "m");
			Expect(set, 8, 1.414, "m");
			Expect(set, 9, 3.142, "m^2");
			Expect(set, 10, 1.142, "m^2");
			// a diameter replaces the radius; a third field the oldest one (the radius)
			Set(set, 1, 10, "ft");
			Assert.False(set.SelectedSolver.Fields[0].Known);
			Expect(set, 0, 5, "ft");
			// Radius 5 ft from the 10 ft diameter; arc 5·π/2 = 7.854 ft.
			Expect(set, 6, 7.854, "ft");
			// The angle and diameter are known now; the chord drops the angle, which is solved
			// back as 2·asin(3/5) = 73.74°.
			Set(set, 4, 6, "ft");
			Assert.False(set.SelectedSolver.Fields[5].Known);
			Expect(set, 5, 73.74, "deg");
			// a mass is refused, a plain number takes the field's default unit
			Set(set, 0, 3, "kg");
			Expect(set, 0, 5, "ft");
			Set(set, 0, 3, "");
			Expect(set, 0, 3, "m");
		}

		[Fact]
		public void RightTriangleFromRunAndRise()
		{
			SolverSet set = Build(SolverKind.TriangleRight);
			Set(set, 0, 4, "ft");
			Set(set, 1, 3, "ft");
			// A 3-4-5 triangle: angles atan(3/4) = 36.87° and 53.13°, ratio 3/4 = 0.75, area 4·3/2
			// = 6 ft².
			Expect(set, 2, 5, "ft");
			Expect(set, 4, 36.87, "deg");
			Expect(set, 3, 53.13, "deg");
			Expect(set, 5, 0.75, "DEC");
			Expect(set, 6, 9, "DEC");
			Expect(set, 7, 6, "ft^2");
			// one side and an angle: the angle replaces the side set first (the run)
			Set(set, 4, 45, "deg");
			// With rise 3 and 45°, the run is also 3 and the hypotenuse 3√2 = 4.243.
			Expect(set, 0, 3, "ft");
			Expect(set, 2, 4.243, "ft");
		}

		// inputs and expected fields as "row value unit" triples
		[Theory]
		[InlineData(SolverKind.Cone, "0 3 m;2 4 m", "3 5 m;4 36.87 deg;5 37.699 m^3;6 47.124 m^2;7 28.274 m^2")]
		[InlineData(SolverKind.Cube, "0 2 ft", "1 3.464 ft;2 8 ft^3;3 24 ft^2")]
		[InlineData(SolverKind.Cylinder, "1 2 m;3 6.2832 m^3", "0 1 m;2 2 m;4 18.85 m^2;5 3.142 m^2")]
		[InlineData(SolverKind.RectangularBox, "0 2 m;1 3 m;3 7 m", "2 6 m;4 36 m^3;5 72 m^2")]
		[InlineData(SolverKind.Sphere, "3 12.5664 in^2", "0 1 in;1 2 in;2 4.189 in^3")]
		[InlineData(SolverKind.TriangleOblique, "0 3 m;1 4 m;5 90 deg", "2 5 m;3 36.87 deg;4 53.13 deg;6 6 m^2")]
		[InlineData(SolverKind.TriangleOblique, "3 30 deg;4 60 deg;2 10 m", "5 90 deg;0 5 m;1 8.66 m")]
		public void GeometrySolversComputeTheFollowingFields(SolverKind kind, string inputs, string expected)
		{
			// Inputs are set in the order given, and later ones can displace earlier ones.
			// Example: a cone with r 3 m and h 4 m gives slant 5 m, volume π·9·4/3 = 37.699 m³,
			// lateral π·3·5 = 47.124 m² and base π·9 = 28.274 m².
			SolverSet set = Build(kind);
			// A triple with a trailing space splits into an empty unit, which Set treats as a
			// plain number.
			foreach (string[] p in inputs.Split(';').Select(s => s.Split(' ')))
				Set(set, int.Parse(p[0]), double.Parse(p[1]), p[2]);
			foreach (string[] p in expected.Split(';').Select(s => s.Split(' ')))
				Expect(set, int.Parse(p[0]), double.Parse(p[1]), p[2]);
		}

		[Theory]
		[InlineData(SolverKind.FinInvestFutureVal, "0 1000 ;1 0 ;2 5 %;3 2 ", "4 1102.5 DEC")]
		[InlineData(SolverKind.FinInvestRequiredOneTime, "0 1102.5 ;1 5 ;2 2 ", "3 1000 DEC")]
		[InlineData(SolverKind.FinInvestRequiredPeriodic, "0 2050 ;1 5 %;2 2 ", "3 1000 DEC")]
		[InlineData(SolverKind.FinLoanMonthlyPay, "0 10000 ;1 6 ;2 5 ", "3 60 DEC;4 193.33 DEC;5 11599.68 DEC;6 1599.68 DEC")]
		[InlineData(SolverKind.FinLoanGeneral, "0 1000 EUR;1 1 %;2 12 ", "3 88.85 EUR;4 1066.19 EUR;5 66.19 EUR")]
		[InlineData(SolverKind.TipCalculator, "0 40 ;3 99 ", "3 6 DEC;4 46 DEC;1 4 DEC;2 44 DEC;10 52 DEC")]
		public void FinancialRowsFollowTheirFormulas(SolverKind kind, string inputs, string expected)
		{
			// Same driver as the geometry theory; for instance 1000 at 5% over 2 periods grows to
			// 1000·1.05² = 1102.5.
			GeometrySolversComputeTheFollowingFields(kind, inputs, expected);
		}

		[Fact]
		public void FinancialRowsDrawTheirFormulasAfterTheirNames()
		{
			CalcListImagePad pad = Build(SolverKind.TipCalculator).SelectedSolver.Controls.OfType<CalcListImagePad>().First();
			// kpImage is the pad's drawn image; its pixels are read directly.
			Bitmap image = (Bitmap)typeof(CalcListImagePad).GetField("kpImage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pad);
			int nameEnd;
			// The name ends 20 px plus its measured width from the left. Dark pixels (brightness
			// below 0.5) to the right of that, in y 20–33 inside row 1 (18–35), are counted as the
			// formula text.
			using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
				nameEnd = 20 + (int)g.MeasureString("10% Tip", App.Fonts.Regular8).Width;
			// Row B: "10% Tip" after its letter, then "=RA*0.1" in black up to the row's right edge.
			int ink = 0;
			for (int x = nameEnd; x < image.Width - 2; x++)
				for (int y = 20; y < 34; y++)
					if (image.GetPixel(x, y).GetBrightness() < 0.5) ink++;
			Assert.True(ink > 20, ink.ToString());
		}

		[Fact]
		public void RecallConvertClearAndSavedValues()
		{
			SolverSet set = Build(SolverKind.Sphere);
			Set(set, 0, 1, "m");
			Tap(set.SelectedSolver, 3);
			// Recalling row 3 puts the area 4π·1² into X in m².
			TestData.Press(keypad, KeyCommands.KeySolverRecall);
			Assert.Equal(4 * Math.PI, App.Engine.X.SIValue, 6);
			Assert.Equal("m^2", App.Engine.X.UnitSymbol);
			object converted = null;
			// Convert Units raises ConvertValue with the selected field's own value object as
			// sender.
			set.ConvertValue += (s, e) => converted = s;
			TestData.Press(keypad, KeyCommands.KeyConvertUnits);
			Assert.Same(set.SelectedSolver.Fields[3].DimensionalValue, converted);

			// The next set built reads the saved values back: the radius is again a known input,
			// and the volume 4π/3 = 4.189 m³ is computed.
			foreach (SolverBaseControl s in set.Solvers)
				s.SaveValues();
			SolverSet again = Build(SolverKind.Sphere);
			Assert.Equal(SolverKind.Sphere, App.Settings.DefaultSolver);
			Assert.True(again.SelectedSolver.Fields[0].Known);
			Assert.False(again.SelectedSolver.Fields[2].Known);
			Expect(again, 2, 4.189, "m^3");
			// Clear empties every field of the selected solver.
			TestData.Press(keypad, KeyCommands.KeyClear);
			Assert.All(again.SelectedSolver.Fields, f => Assert.Null(f.DimensionalValue));
		}
	}
}
