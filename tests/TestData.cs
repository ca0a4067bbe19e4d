using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Valsara.Advantage;

namespace Valsara.Advantage.Tests
{
	/// <summary>
	/// Points App's data folder at a fresh temporary folder and sets a fixed culture.
	/// </summary>
	public static class TestData
	{
		public static string Fresh()
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			string dir = Path.Combine(Path.GetTempPath(), "va-tests-" + Guid.NewGuid().ToString("N"));
			App.DataFolder = dir;
			return dir;
		}

		/// <summary>
		/// A key press as the keypad raises it after a tap on that key.
		/// </summary>
		public static void Press(Valsara.Advantage.Controls.CalcImageKeypad keypad, Valsara.Advantage.Enums.KeyCommands key)
		{
			keypad.GetType().GetMethod("OnKeypadKeyPressed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(keypad, new object[] {new Valsara.Advantage.Controls.ImageKeypadEventArgs(key)});
		}

		public static UnitDefinition Unit(string symbol)
		{
			return DimensionalMath.GetUnitDefinition(symbol);
		}
	}
}
