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
		private static readonly System.Collections.Hashtable defaults = Snapshot();

		private static System.Collections.Hashtable Snapshot()
		{
			var h = new System.Collections.Hashtable();
			foreach (Type t in new[] {typeof(App.Settings), typeof(App.WinSettings)})
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
					h[f] = f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null);
			return h;
		}

		/// <summary>
		/// Also puts every setting back to its default, so no test sees another's changes.
		/// </summary>
		public static string Fresh()
		{
			foreach (System.Collections.DictionaryEntry e in defaults)
				((System.Reflection.FieldInfo)e.Key).SetValue(null, e.Value is Array a ? a.Clone() : e.Value);
			UnitTables.ApplyExchangeRates();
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
