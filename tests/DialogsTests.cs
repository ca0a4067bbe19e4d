using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Forms;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class DialogsTests : IDisposable
	{
		private readonly Hashtable saved = new Hashtable();

		public DialogsTests()
		{
			TestData.Fresh();
			foreach (FieldInfo f in Fields())
				saved[f] = f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null);
		}

		public void Dispose()
		{
			foreach (FieldInfo f in Fields())
				f.SetValue(null, saved[f]);
			UnitTables.ApplyExchangeRates();
		}

		private static FieldInfo[] Fields()
		{
			ArrayList all = new ArrayList(typeof(App.Settings).GetFields());
			all.AddRange(typeof(App.WinSettings).GetFields());
			return (FieldInfo[])all.ToArray(typeof(FieldInfo));
		}

		private static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		/// <summary>Shows the dialog, lets the test set its controls, then presses OK or Cancel.</summary>
		private static void Answer(Form form, bool ok, Action<Form> set)
		{
			form.Show();
			set(form);
			Find<Button>(form, ok ? "btnOK" : "btnCancel").PerformClick();
			Assert.Equal(ok ? DialogResult.OK : DialogResult.Cancel, form.DialogResult);
			form.Dispose();
		}

		private static string Show(double si, string unit)
		{
			return DrawValue.CleanupDisplayText(new DimensionalValue(si, TestData.Unit(unit), false, 0, false));
		}

		[Fact]
		public void EntryOptionsChangeHowValuesShowAndCancelKeepsThem()
		{
			App.Settings.RemoveZeroInches = false;
			double feet = 60.5 * 0.0254;
			string before = Show(feet, "ft");
			Answer(new frmEntryOptions(), false, f => Find<CheckBox>(f, "chkRemoveZeroInches").Checked = true);
			Assert.False(App.Settings.RemoveZeroInches);
			Assert.Equal(before, Show(feet, "ft"));

			Answer(new frmEntryOptions(), true, f =>
			{
				Assert.False(Find<CheckBox>(f, "chkRemoveZeroInches").Checked);
				Assert.Equal(10, Find<NumericUpDown>(f, "numMemoryStackSize").Minimum);
				Find<CheckBox>(f, "chkRemoveZeroInches").Checked = true;
				Find<CheckBox>(f, "chkDisplayMilliseconds").Checked = true;
				Find<NumericUpDown>(f, "numMemoryStackSize").Value = 25;
			});
			Assert.Equal("5' 0-1/2\"", before);
			Assert.Equal("5' 1/2\"", Show(feet, "ft"));
			Assert.Equal("1:02:03.250 s", Show(3723.25, "s"));
			Assert.Equal(25, App.Settings.MemoryStackSize);
			Assert.Contains("Settings.MemoryStackSize=25", System.IO.File.ReadAllText(App.DataPath("settings.txt")));
		}

		[Fact]
		public void DecimalDisplaySetsPrecisionAndFractions()
		{
			Answer(new frmDefaultDecimalDisplay(), true, f =>
			{
				Find<ComboBox>(f, "cboPrecisionMethod").SelectedIndex = (int)DisplayPrecisionMethods.SignificantFigures;
				Find<NumericUpDown>(f, "numPrecisionDigits").Value = 2;
				Find<ComboBox>(f, "cboFractionDenominator").SelectedItem = 4;
			});
			Assert.Equal("1200 m", DrawValue.CleanupDisplayText(new DimensionalValue(1234, TestData.Unit("m"), false, 0, true)));
			Assert.Equal("2-1/4 m", Show(2.3, "m"));
		}

		[Fact]
		public void ExchangeRatesConvertCurrencies()
		{
			Answer(new frmExchangeRate(), true, f =>
			{
				Assert.Equal((decimal)App.Settings.ExchangeRates[1], Find<NumericUpDown>(f, "numRateEUR").Value);
				Assert.False(Find<NumericUpDown>(f, "numRateUSD").Enabled);
				Find<NumericUpDown>(f, "numRateEUR").Value = 2;
				Find<ComboBox>(f, "cboDefaultCurrency").SelectedItem = "EUR";
			});
			DimensionalValue eur = new DimensionalValue(0, TestData.Unit("EUR"), false, 0, true);
			eur.SetValueForCurrentUnits(10, false);
			Assert.Equal(20, eur.SIValue, 9);
			Assert.Equal("EUR", App.Settings.DefaultCurrencyCode);
		}

		[Fact]
		public void PreferencesSetUnitSystemMiniKeypadAndTopMost()
		{
			App.WinSettings.TopMost = false;
			Answer(new frmPreferences(), true, f =>
			{
				Assert.Equal("SI", Find<ComboBox>(f, "cboUnitSystem").SelectedItem);
				Find<ComboBox>(f, "cboUnitSystem").SelectedItem = "English";
				Find<CheckBox>(f, "chkMiniKeypadTape").Checked = false;
				Find<CheckBox>(f, "chkTopMost").Checked = true;
				Find<CheckBox>(f, "chkKeyClick").Checked = true;
			});
			Assert.Equal("ft", UnitTables.DefaultUnit(App.QuantityTypes["Length"]).Symbol);
			Assert.False(App.Settings.DisplayMiniKeypad[(int)MainTabTypes.Tape]);
			Assert.True(App.Settings.DisplayMiniKeypad[(int)MainTabTypes.Memory]);
			Assert.True(App.WinSettings.TopMost);
			Assert.True(App.Settings.KeyClickSound);
		}

		[Fact]
		public void UnitButtonsSetWhatAKeyGives()
		{
			Answer(new frmUnitButtons(), true, f =>
			{
				ComboBox key1 = Find<ComboBox>(f, "cboUnitKey1");
				Assert.Equal("m", key1.SelectedItem);
				Assert.Contains("kWh", key1.Items.Cast<object>());
				key1.SelectedItem = "nmi";
			});
			Assert.Equal("nmi", App.Settings.UnitKeyUnits[0]);
			Assert.Equal(1852, DimensionalMath.GetUnitDefinition(App.Settings.UnitKeyUnits[0]).Factor, 9);
			Assert.Equal("cm", App.Settings.UnitKeyUnits[1]);
		}

		[Fact]
		public void TabOrderMovesTabsAndRedrawsTheStrip()
		{
			int[] order = (int[])App.Settings.MainTabOrder.Clone();
			Answer(new frmTabOrder(), false, f => Find<Button>(f, "btnDown").PerformClick());
			Assert.Equal(order, App.Settings.MainTabOrder);

			DrawTabs.DrawMainTabs(out Bitmap before, out Bitmap pressed);
			Answer(new frmTabOrder(), true, f =>
			{
				Find<ListBox>(f, "lstTabs").SelectedIndex = 1;
				Find<Button>(f, "btnUp").PerformClick();
				Find<Button>(f, "btnUp").PerformClick();
			});
			Assert.Equal(new[] {order[1], order[0]}, new[] {App.Settings.MainTabOrder[0], App.Settings.MainTabOrder[1]});
			DrawTabs.DrawMainTabs(out Bitmap after, out pressed);
			Assert.Equal(Pixels(before, DrawTabs.MainTabWidth), Pixels(after, 0));
			Assert.NotEqual(Pixels(before, 0), Pixels(after, 0));
		}

		private static string Pixels(Bitmap b, int left)
		{
			string s = "";
			for (int x = left + 7; x < left + 23; x++)
				for (int y = 2; y < 18; y++)
					s += b.GetPixel(x, y).ToArgb() + ",";
			return s;
		}
	}
}
