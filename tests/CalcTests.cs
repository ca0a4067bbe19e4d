using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class CalcTests : IDisposable
	{
		private readonly Form form = new Form();
		private readonly CalcImageKeypad keypad;
		private readonly List<double> tape = new List<double>();
		private string error;

		public CalcTests()
		{
			TestData.Fresh();
			App.Settings.PrecisionMethod = DisplayPrecisionMethods.DecimalPlaces;
			App.Settings.PrecisionDigits = 4;
			App.Settings.DefaultFractionDenominator = 16;
			App.Settings.DisplayMillisecondsOnTimeValues = false;
			App.Settings.UnitKeyUnits = new[] {"m", "cm", "mm", "km", "in", "ft", "yd", "mi", "kg", "lb", "L", "gal", "s", "hr", "deg", "°C"};
			App.stackValues.Clear();
			App.MainDisplay = null;
			App.Engine = new CalcEngine();
			keypad = new CalcImageKeypad(form, KeypadIndex.MainKeypadWithTabs, 0, 0);
			keypad.KeypadKeyPressed += App.Engine.HandleKeypadKeyPressed;
			App.Engine.TapeEntry += (s, e) => tape.Add(((DimensionalValue)s).Value);
			App.Engine.Error += (s, e) => error = App.Engine.Message;
		}

		public void Dispose() => form.Dispose();

		// "12 Enter 3 Add": digits, unit-key symbols, KeyCommands names less "Key".
		private DimensionalValue Keys(string keys)
		{
			foreach (string token in keys.Split(' '))
			{
				int unit = Array.IndexOf(App.Settings.UnitKeyUnits, token);
				if (token.Trim("0123456789.".ToCharArray()) == "")
					foreach (char c in token)
						TestData.Press(keypad, c == '.' ? KeyCommands.KeyDecimal : (KeyCommands)(c - '0'));
				else if (unit >= 0)
					TestData.Press(keypad, KeyCommands.KeyUnits1 + unit);
				else
					TestData.Press(keypad, (KeyCommands)Enum.Parse(typeof(KeyCommands), "Key" + token));
			}
			return App.Engine.X;
		}

		[Fact]
		public void KeypadAddsAndTapesEntriesAndResults()
		{
			Assert.Equal(15, Keys("12 Enter 3 Add").Value);
			Assert.Single(App.stackValues);
			Assert.Equal(new[] {12.0, 3, 15}, tape);
		}

		[Fact]
		public void UnitsCarryThroughArithmeticAndMismatchesAreRefused()
		{
			Assert.Equal("2.9144 m", DrawValue.CleanupDisplayText(Keys("2 m Enter 3 ft Add")));
			Assert.Equal("6 m^2", DrawValue.CleanupDisplayText(Keys("ClearC 2 m Enter 3 m Multiply")));
			Assert.Equal("3 m/s", DrawValue.CleanupDisplayText(Keys("ClearC 6 m Enter 2 s Divide")));
			Assert.Equal("25 °C", DrawValue.CleanupDisplayText(Keys("ClearC 20 °C Enter 5 °C Add")));

			Keys("ClearC 2 m Enter 3 kg Add");
			Assert.Contains("Mass", error);
			Assert.Equal(2, App.stackValues.Count);
			Assert.Equal("3 kg", DrawValue.CleanupDisplayText(Keys("ft")));
			Assert.Contains("Length", error);
		}

		[Fact]
		public void EntryKeysAndStackKeys()
		{
			Assert.Equal(0.0015, Keys("1.5 EEX 3 ToggleSign").Value, 12);
			Assert.Equal(1.5, Keys("Backspace Backspace Backspace").Value, 12);
			Assert.Equal(-1.5, Keys("ToggleSign").Value, 12);
			Keys("Enter CE 7");
			Assert.Equal(new[] {7.0, -1.5}, Values());
			Keys("Enter 2 Enter 3 SwapXandY");
			Assert.Equal(new[] {2.0, 3, 7, -1.5}, Values());
			Keys("RollStackDown");
			Assert.Equal(new[] {3.0, 7, -1.5, 2}, Values());
			Keys("ClearC 200 Enter 15 Percent");
			Assert.Equal(new[] {30.0, 200}, Values());
			Keys("PI Add");
			Assert.Equal(30 + Math.PI, App.Engine.X.Value, 12);
		}

		private static double[] Values() => App.stackValues.Cast<DimensionalValue>().Select(d => d.Value).ToArray();

		[Fact]
		public void MathKeysGiveTheirValues()
		{
			string cases = "30 deg SIN=0.5;60 deg COS=0.5;1 TAN=1.5574077247;0.5 ASIN=30;0.5 ACOS=60;1 ATAN=45;"
				+ "1 SINH=1.1752011936;1 COSH=1.5430806348;1 TANH=0.7615941560;1 ASINH=0.8813735870;"
				+ "2 ACOSH=1.3169578969;0.5 ATANH=0.5493061443;3 Square=9;16 SquareRoot=4;2 Enter 10 YToTheXPower=1024;"
				+ "1000 Log=3;2 10ToTheXPower=100;1 Ln=0;1 EToTheXPower=2.7182818285;4 Inverse=0.25;5 Factorial=120;"
				+ "5 Gamma=24;1 ERF=0.8427007929;6 2X=12;6 3X=18;6 XDividedBy2=3;6 XDividedBy3=2;2.5 Floor=2;"
				+ "2.5 Ceiling=3;2.5 ToggleSign Truncate=-2;7 Enter 3 MOD=1;1 J0=0.7651976866;1 Y0=0.0882569642;"
				+ "1 I0=1.2660658778;1 K0=0.4210244382;1 J1=0.4400505857;1 Y1=-0.7812128213;1 I1=0.5651591040;"
				+ "1 K1=0.6019072302";
			foreach (string[] c in cases.Split(';').Select(c => c.Split('=')))
				Assert.True(Math.Abs(Keys("ClearC " + c[0]).Value - double.Parse(c[1])) < 1e-8, c[0] + " gave " + App.Engine.X.Value);
			double r = Keys("RND").Value;
			Assert.True(r >= 0 && r < 1);
			Keys("ClearC 2 m Ln");
			Assert.Contains("plain number", error);
			Keys("ClearC 0 Gamma");
			Assert.Contains("not a number", error);
		}

		[Fact]
		public void UnitKeysGiveConvertAndSetFractionEntry()
		{
			DimensionalValue x = Keys("3 in . 1 . 4");
			Assert.Equal("3-1/4\"", DrawValue.CleanupDisplayText(x));
			Assert.Equal(3.25 * 0.0254, x.SIValue, 12);
			x = Keys("ft");
			Assert.Equal(3.25 / 12, x.Value, 12);
			Assert.False(x.Editable || x.DisplayAsDecimal);
			Assert.Equal("0:01:30 s", DrawValue.CleanupDisplayText(Keys("90 s")));
			Assert.Equal(5415, Keys("1 hr . 30 . 15").SIValue, 9);
			object converted = null;
			App.Engine.ConvertValue += (s, e) => converted = s;
			Keys("ConvertUnits");
			Assert.Same(App.Engine.X, converted);
		}

		[Fact]
		public void RecallFinishesTheEntryAndLiftsACopy()
		{
			var dv = new DimensionalValue(2, TestData.Unit("kg"), false, 0, true);
			Keys("5");
			App.RecallValue(dv);
			Assert.Equal(new[] {2.0, 5}, Values());
			Assert.NotSame(dv, App.Engine.X);
			Assert.Equal(new[] {5.0}, tape);
		}

		private static void Call(Control c, string method, EventArgs e) =>
			c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] {e});

		private static void Tap(CalcImageDisplay display, int x, int y)
		{
			Call(display, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			Call(display, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		private static int Ink(CalcImageDisplay display, int top, int bottom)
		{
			using (var bmp = new Bitmap(240, 60))
			{
				using (Graphics g = Graphics.FromImage(bmp))
					Call(display, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 240, 60)));
				return Enumerable.Range(top * 240, (bottom - top) * 240).Count(i => bmp.GetPixel(i % 240, i / 240).GetBrightness() < 0.5);
			}
		}

		[Fact]
		public void DisplayDrawsAndItsRegionsAndMenuDoTheirWork()
		{
			form.Show();
			var display = new CalcImageDisplay(form, 0);
			var regions = new List<CalcImageDisplayRegions>();
			var converted = new List<object>();
			display.RegionPressed += (s, e) => regions.Add(e.Region);
			display.ConvertValue += (s, e) => converted.Add(s);
			DimensionalValue x = Keys("2 Enter 3 in . 1");
			Assert.True(Ink(display, 14, 32) > 10 && Ink(display, 32, 60) > 10);

			Tap(display, 10, 5);
			Assert.True(x.DisplayAsDecimal && !x.Editable);
			Tap(display, 10, 5);
			Assert.False(x.DisplayAsDecimal);
			App.Settings.PrecisionDigits = 8;
			Tap(display, 40, 5);
			Assert.Equal(0, App.Settings.PrecisionDigits);
			Tap(display, 80, 5);
			Tap(display, 120, 40);
			Tap(display, 220, 5);
			Assert.Equal(new[] {1, 1, 2, 5, 4, 7}, regions.Select(r => (int)r)); // FIS FIS DEC Stack X Convert
			var stack = (Rectangle)typeof(CalcImageDisplay).GetMethod("RegionBounds", BindingFlags.NonPublic | BindingFlags.Static)
				.Invoke(null, new object[] {CalcImageDisplayRegions.Stack});
			using (Graphics g = display.CreateGraphics())
				Assert.True(g.MeasureString("Stack 12", App.Fonts.Regular8).Width <= stack.Width); // a depth of two digits shows whole

			Menu.MenuItemCollection menu = display.ContextMenu.MenuItems;
			menu[(int)MainDisplayDVContextMenuItem.Copy].PerformClick();
			menu[(int)MainDisplayDVContextMenuItem.Clear].PerformClick();
			Assert.Equal(0, App.Engine.X.Value);
			menu[(int)MainDisplayDVContextMenuItem.Paste].PerformClick();
			Assert.Equal(3, App.stackValues.Count);
			Assert.Equal(3 + 1.0 / 16, App.Engine.X.Value, 12);
			menu[(int)MainDisplayDVContextMenuItem.Decimal].PerformClick();
			Assert.True(App.Engine.X.DisplayAsDecimal);
			menu[(int)MainDisplayDVContextMenuItem.Fraction].PerformClick();
			Assert.False(App.Engine.X.DisplayAsDecimal);
			menu[(int)MainDisplayDVContextMenuItem.Convert].PerformClick();
			Assert.Equal(new object[] {x, App.Engine.X}, converted);
		}
	}
}
