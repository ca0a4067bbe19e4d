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

		public static UnitDefinition Unit(string symbol)
		{
			return DimensionalMath.GetUnitDefinition(symbol);
		}
	}
}
