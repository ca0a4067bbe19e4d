using System;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage
{
	/// <summary>
	/// A value kept in SI units with the unit it is shown in. ToString gives the
	/// separator-delimited text that DrawValue parses.
	/// </summary>
	[Serializable]
	public class DimensionalValue
	{
		/// <summary>
		/// Denominator that fraction display rounds to; a field so DrawValue can pass it by ref.
		/// </summary>
		public int fd;
		private double siValue;
		[NonSerialized]
		private UnitDefinition unitDefinition;
		private string unitSymbol;
		private bool editable;
		private bool displayAsDecimal = true;
		private string editText;

		/// <summary>
		/// Zero with no unit, shown as a decimal.
		/// </summary>
		public DimensionalValue()
		{
			fd = App.Settings.DefaultFractionDenominator;
		}

		/// <summary>
		/// A value given in SI units; a fraction denominator of 0 takes the default.
		/// </summary>
		public DimensionalValue(double siValue, UnitDefinition unitDefinition, bool editable, int fractionDenominator, bool displayAsDecimal)
		{
			this.siValue = siValue;
			UnitDefinition = unitDefinition;
			this.editable = editable;
			fd = (fractionDenominator > 0) ? fractionDenominator : App.Settings.DefaultFractionDenominator;
			this.displayAsDecimal = displayAsDecimal;
		}

		/// <summary>The unit, or null for a plain value.</summary>
		public UnitDefinition UnitDefinition
		{
			get
			{
				// A copy that came through the clipboard finds its unit again by symbol.
				if (unitDefinition == null && unitSymbol != null)
					unitDefinition = DimensionalMath.GetUnitDefinition(unitSymbol);
				return unitDefinition;
			}
			set
			{
				unitDefinition = value;
				unitSymbol = (value == null) ? null : value.Symbol;
			}
		}

		/// <summary>Symbol of the unit, "" without one.</summary>
		public string UnitSymbol
		{
			get {return (UnitDefinition == null) ? "" : UnitDefinition.Symbol;}
		}

		/// <summary>Value in SI units.</summary>
		public double SIValue
		{
			get {return siValue;}
			set {siValue = value;}
		}

		/// <summary>Value in the current unit.</summary>
		public double Value
		{
			get {return (UnitDefinition == null) ? siValue : (siValue - UnitDefinition.Offset) / UnitDefinition.Factor;}
		}

		/// <summary>Being typed; ToString then gives the typed text.</summary>
		public bool Editable
		{
			get {return editable;}
			set {editable = value;}
		}

		/// <summary>Shown as a decimal rather than a fraction, time or angle.</summary>
		public bool DisplayAsDecimal
		{
			get {return displayAsDecimal;}
			set {displayAsDecimal = value;}
		}

		/// <summary>Fraction denominator.</summary>
		public int fractionDenominator
		{
			get {return fd;}
			set {fd = value;}
		}

		/// <summary>
		/// The text typed so far, parts split by the decimal separator; null when nothing is typed.
		/// </summary>
		public string EditText
		{
			get {return editText;}
			set {editText = value;}
		}

		/// <summary>The part being typed: the number of separators typed.</summary>
		public int EditPosition
		{
			get
			{
				if (editText == null)
					return 0;
				return editText.Split(App.NumberDecimalSeparator.ToCharArray()).Length - 1;
			}
		}

		/// <summary>
		/// Parts of the form being typed: 1 in decimal entry (and for bin, oct, hex and deg), 4 for
		/// "feet.inches.num.den" (ft) and "h.mm.ss.fff", 3 for "int.num.den", "inches.num.den"
		/// (in) and "h.mm.ss" (s, min, hr).
		/// </summary>
		public int EntryPartCount
		{
			get
			{
				if (displayAsDecimal || UnitDefinition == null)
					return 1;
				switch (UnitDefinition.Symbol.ToLower())
				{
					case "bin":
					case "oct":
					case "hex":
					case "deg":
						return 1;
					case "ft":
						return 4;
					case "s":
					case "min":
					case "hr":
						return App.Settings.DisplayMillisecondsOnTimeValues ? 4 : 3;
				}
				return 3;
			}
		}

		/// <summary>A separate value with the same content.</summary>
		public DimensionalValue Copy()
		{
			return (DimensionalValue)MemberwiseClone();
		}

		/// <summary>
		/// Shows the same SI value in another unit.
		/// </summary>
		public void SetUnitsForCurrentValue(UnitDefinition unitDefinition)
		{
			UnitDefinition = unitDefinition;
		}

		/// <summary>
		/// Sets the value from a number in the current unit; a difference leaves out the unit's
		/// offset (a temperature change rather than a temperature).
		/// </summary>
		public void SetValueForCurrentUnits(double value, bool isDifference)
		{
			if (UnitDefinition == null)
				siValue = value;
			else
				siValue = value * UnitDefinition.Factor + (isDifference ? 0 : UnitDefinition.Offset);
		}

		/// <summary>
		/// The text DrawValue parses: while editable, the typed parts (empty and untyped ones as 0); a
		/// decimal by the precision settings ("1.5X12" in exponent form); bin, oct and hex
		/// integers; or, not as a decimal, "int.num.den", "feet.inches.num.den" (ft),
		/// "inches.num.den" (in), "h.mm.ss[.fff]" (s, min, hr) or degrees-minutes-seconds (deg).
		/// </summary>
		public override string ToString()
		{
			string sep = App.NumberDecimalSeparator;
			if (editable && editText != null)
			{
				string[] parts = editText.Split(sep.ToCharArray());
				for (int i = 0; i < parts.Length; i++)
				{
					if (parts[i] == "" || parts[i] == App.NegativeSign)
						parts[i] += "0";
				}
				// Parts not typed yet show as 0, so a fraction entry always has all its parts.
				string text = String.Join(sep, parts);
				for (int i = parts.Length; i < EntryPartCount; i++)
					text += sep + "0";
				return text;
			}
			if (UnitDefinition == null)
				return FormatDecimal(siValue);
			double v = Value;
			switch (UnitDefinition.Symbol.ToLower())
			{
				case "bin":		return ToBase(v, 2);
				case "oct":		return ToBase(v, 8);
				case "hex":		return ToBase(v, 16);
			}
			if (displayAsDecimal)
				return FormatDecimal(v);
			switch (UnitDefinition.Symbol.ToLower())
			{
				case "s":
				case "min":
				case "hr":
					return FormatTime(siValue);
				case "deg":
					return FormatDegrees(v);
				case "ft":
					return FormatFraction(v * 12, true);
				default:
					return FormatFraction(v, false);
			}
		}

		/// <summary>
		/// A number by the precision settings, in exponent form ("1.5X12") when very large or too
		/// small to show.
		/// </summary>
		public static string FormatDecimal(double v)
		{
			if (v == 0 || Double.IsNaN(v) || Double.IsInfinity(v))
				return (v == 0) ? "0" : v.ToString();
			int digits = App.Settings.PrecisionDigits;
			bool significant = App.Settings.PrecisionMethod == DisplayPrecisionMethods.SignificantFigures;
			double a = Math.Abs(v);
			int e = (int)Math.Floor(Math.Log10(a));
			bool tooSmall = significant ? (e < -5) : (a < 0.5 * Math.Pow(10, -digits));
			if (e >= 10 || tooSmall)
			{
				double m = Math.Round(v / Math.Pow(10, e), significant ? Math.Max(digits - 1, 0) : digits);
				if (Math.Abs(m) >= 10)
				{
					m /= 10;
					e++;
				}
				return m.ToString(Pattern(significant ? digits - 1 : digits)) + "X" + e;
			}
			if (!significant)
				return Math.Round(v, Math.Min(digits, 15)).ToString(Pattern(digits));
			double scale = Math.Pow(10, e - digits + 1);
			return (Math.Round(v / scale) * scale).ToString(Pattern(digits - 1 - e));
		}

		private static string Pattern(int decimals)
		{
			return (decimals > 0) ? "0." + new string('#', decimals) : "0";
		}

		private static string ToBase(double v, int radix)
		{
			return Convert.ToString((long)Math.Round(v), radix).ToUpper();
		}

		private string FormatTime(double seconds)
		{
			string sep = App.NumberDecimalSeparator;
			bool showMilliseconds = App.Settings.DisplayMillisecondsOnTimeValues;
			long unit = showMilliseconds ? 1000 : 1;
			long total = (long)Math.Round(Math.Abs(seconds) * unit);
			string s = (seconds < 0 ? App.NegativeSign : "") + (total / (3600 * unit)) + sep
				+ ((total / (60 * unit)) % 60).ToString("00") + sep + ((total / unit) % 60).ToString("00");
			if (showMilliseconds)
				s += sep + (total % 1000).ToString("000");
			return s;
		}

		private static string FormatDegrees(double degrees)
		{
			long total = (long)Math.Round(Math.Abs(degrees) * 360000);
			return (degrees < 0 ? App.NegativeSign : "") + (total / 360000) + "°" + ((total / 6000) % 60) + "'"
				+ ((total % 6000) / 100.0).ToString("0.##") + "\"";
		}

		/// <summary>
		/// "int.num.den" rounded to the nearest 1/fd and reduced; with feet, v is in inches and
		/// the text is "feet.inches.num.den". The sign goes on the first part.
		/// </summary>
		private string FormatFraction(double v, bool feet)
		{
			string sep = App.NumberDecimalSeparator;
			int den = (fd > 0) ? fd : App.Settings.DefaultFractionDenominator;
			long total = (long)Math.Round(Math.Abs(v) * den);
			long whole = total / den;
			long num = total % den;
			long g = Gcd(num, den);
			string s = (num / g) + sep + (den / g);
			if (feet)
				s = (whole / 12) + sep + (whole % 12) + sep + s;
			else
				s = whole + sep + s;
			return (v < 0 && total != 0 ? App.NegativeSign : "") + s;
		}

		private static long Gcd(long a, long b)
		{
			while (b != 0)
			{
				long t = a % b;
				a = b;
				b = t;
			}
			return a;
		}
	}
}
