using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Valsara.Advantage;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Forms;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class CoreTests
	{
		public CoreTests()
		{
			TestData.Fresh();
			App.Settings.DisplayMillisecondsOnTimeValues = false;
			App.Settings.RemoveZeroInches = false;
			App.Settings.PrecisionMethod = DisplayPrecisionMethods.DecimalPlaces;
			App.Settings.PrecisionDigits = 4;
		}

		private static string Show(double si, string unit, bool asDecimal)
		{
			return DrawValue.CleanupDisplayText(new DimensionalValue(si, TestData.Unit(unit), false, 16, asDecimal));
		}

		[Fact]
		public void ValuesShowInTheirUnits()
		{
			Assert.Equal("2.5 m", Show(2.5, "m", true));
			Assert.Equal("2-1/2 m", Show(2.5, "m", false));
			Assert.Equal("-1/2 m", Show(-0.5, "m", false));
			Assert.Equal("5' 3-1/2\"", Show(63.5 * 0.0254, "ft", false));
			Assert.Equal("3-1/4\"", Show(3.25 * 0.0254, "in", false));
			Assert.Equal("1:02:03 s", Show(3723, "s", false));
			Assert.Equal("1:02:03 hr", Show(3723, "hr", false));
			App.Settings.DisplayMillisecondsOnTimeValues = true;
			Assert.Equal("1:02:03.250 s", Show(3723.25, "s", false));
			Assert.Equal("FF hex", Show(255, "hex", true));
			Assert.Equal("1.5×10^12 m", Show(1.5e12, "m", true));
		}

		[Fact]
		public void UnitsConvertWithinAQuantity()
		{
			DimensionalValue dv = new DimensionalValue(0, TestData.Unit("ft"), false, 0, true);
			dv.SetValueForCurrentUnits(10, false);
			Assert.Equal(3.048, dv.SIValue, 9);
			dv.SetUnitsForCurrentValue(TestData.Unit("m"));
			Assert.Equal("3.048 m", DrawValue.CleanupDisplayText(dv));

			DimensionalValue t = new DimensionalValue(0, TestData.Unit("°C"), false, 0, true);
			t.SetValueForCurrentUnits(100, false);
			t.SetUnitsForCurrentValue(TestData.Unit("°F"));
			Assert.Equal(212, t.Value, 9);
			t.SetValueForCurrentUnits(18, true);
			t.SetUnitsForCurrentValue(TestData.Unit("K"));
			Assert.Equal(10, t.Value, 9);
		}

		[Fact]
		public void ProductsAndParsedUnitsFindTheirQuantity()
		{
			DimensionalValue a = new DimensionalValue(2, TestData.Unit("m"), false, 0, true);
			DimensionalValue sq = DimensionalMath.Multiply(a, a);
			Assert.Equal("Area", sq.UnitDefinition.QuantityType.Name);
			Assert.Equal("4 m^2", DrawValue.CleanupDisplayText(sq));
			Assert.Equal("Acceleration", TestData.Unit("m/s^2").QuantityType.Name);
			UnitDefinition custom = TestData.Unit("J mol^-1 K^-1");
			Assert.False(custom.QuantityType.IsBuiltIn);
			Assert.Equal(1, custom.Factor, 9);
			Assert.Throws<ArgumentException>(() => TestData.Unit("furlong"));
		}

		[Fact]
		public void RegistrationIsAnEvaluationThatRefusesSerials()
		{
			Registration reg = new Registration();
			Assert.True(reg.ValidateRegistration());
			Assert.Equal(RegistrationType.Demo, App.RegistrationType);
			Assert.Equal(Registration.EvaluationDays, App.EvaluationDaysRemaining);
			Assert.False(reg.Register("ABCD1234EFGH5678"));
			Assert.Equal(RegistrationType.Demo, App.RegistrationType);

			File.WriteAllLines(App.DataPath("registration.txt"), new string[] {DateTime.Today.AddDays(-45).ToString("yyyy-MM-dd"), ""});
			Assert.True(reg.ValidateRegistration());
			Assert.Equal(0, App.EvaluationDaysRemaining);
			File.WriteAllLines(App.DataPath("registration.txt"), new string[] {"garbled"});
			Assert.False(reg.ValidateRegistration());
		}

		[Fact]
		public void AboutPadsAndTabStripsPaint()
		{
			Form host = new Form();
			Control[] controls = new Control[]
			{
				new frmAbout(), new CalcListImagePad(host, "Memory"), new CalcListImagePad(host, "TipCalculator"),
				new CalcImageTabs(host, TabTypes.Main, 0, 0, 8, DrawTabs.MainTabWidth, true, 0),
				new CalcImageTabs(host, TabTypes.Mini, 0, 0, 4, DrawTabs.MiniTabWidth, true, 0)
			};
			foreach (Control c in controls)
			{
				Bitmap b = new Bitmap(Math.Max(c.Width, 1), Math.Max(c.Height, 1));
				c.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
				b.Dispose();
			}
			Assert.Equal(240, controls[3].Width);
			host.Dispose();
		}

		[Fact]
		public void SettingsSurviveSaveAndLoad()
		{
			App.Settings.PrecisionDigits = 2;
			App.Settings.UnitKeyUnits[0] = "ft";
			App.SaveSettings();
			App.Settings.PrecisionDigits = 4;
			App.Settings.UnitKeyUnits[0] = "m";
			App.LoadSettings();
			Assert.Equal(2, App.Settings.PrecisionDigits);
			Assert.Equal("ft", App.Settings.UnitKeyUnits[0]);
			App.Settings.UnitKeyUnits[0] = "m";
		}
	}
}
