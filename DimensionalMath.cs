using System;
using System.Globalization;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage
{
	/// <summary>
	/// Arithmetic on dimensional values and the units it produces.
	/// </summary>
	public class DimensionalMath
	{
		private DimensionalMath() {}

		/// <summary>
		/// The product; its quantity has the summed dimensions (a length squared is an area).
		/// </summary>
		public static DimensionalValue Multiply(DimensionalValue a, DimensionalValue b)
		{
			return Combine(a, b, 1, a.SIValue * b.SIValue);
		}

		/// <summary>
		/// The quotient; its quantity has the dimensions of a less those of b (m / s is a velocity).
		/// </summary>
		public static DimensionalValue Divide(DimensionalValue a, DimensionalValue b)
		{
			return Combine(a, b, -1, a.SIValue / b.SIValue);
		}

		private static DimensionalValue Combine(DimensionalValue a, DimensionalValue b, int sign, double siValue)
		{
			UnitDefinition ua = UnitOf(a);
			UnitDefinition ub = UnitOf(b);
			float[] dims = new float[10];
			for (int i = 0; i < 10; i++)
				dims[i] = ua.QuantityType.Dimensions[i] + sign * ub.QuantityType.Dimensions[i];
			UnitDefinition ud = UnitFor(dims, ua.Factor * Math.Pow(ub.Factor, sign), null);
			return new DimensionalValue(siValue, ud, false, Math.Max(a.fd, b.fd), true);
		}

		private static UnitDefinition UnitOf(DimensionalValue dv)
		{
			if (dv.UnitDefinition != null)
				return dv.UnitDefinition;
			return App.QuantityTypes["Number"].UnitDefinitions["DEC"];
		}

		/// <summary>
		/// The unit of the quantity with these dimensions whose factor is this one. A quantity
		/// that is not known is made from the dimensions; a factor that is not known is added under
		/// symbol, or gives the default unit when symbol is null.
		/// </summary>
		public static UnitDefinition UnitFor(float[] dimensions, double factor, string symbol)
		{
			QuantityType qt = App.QuantityTypes.Find(dimensions);
			if (qt == null)
			{
				qt = new QuantityType((float[])dimensions.Clone());
				App.QuantityTypes.Add(qt);
			}
			foreach (UnitDefinition ud in qt.UnitDefinitions)
			{
				if (ud.Offset == 0 && Math.Abs(ud.Factor - factor) <= 1e-9 * Math.Abs(factor))
					return ud;
			}
			if (symbol == null)
				return UnitTables.DefaultUnit(qt);
			return qt.UnitDefinitions.CreateUnitDefinition(qt, symbol, factor, false, false);
		}

		/// <summary>
		/// The unit named by a symbol such as "kg" or a product of symbols with powers, such as
		/// "m/s^2" or "J mol^-1 K^-1" (after "/" every symbol divides). Empty text is a plain
		/// number; an unknown symbol throws ArgumentException.
		/// </summary>
		public static UnitDefinition GetUnitDefinition(string unitsText)
		{
			string text = unitsText.Trim();
			if (text == "")
				return App.QuantityTypes["Number"].UnitDefinitions["DEC"];
			UnitDefinition found = App.QuantityTypes.FindUnit(text);
			if (found != null)
				return found;

			float[] dims = new float[10];
			double factor = 1;
			int sign = 1;
			foreach (string part in text.Replace("/", " / ").Split(' ', '·', '*'))
			{
				if (part == "")
					continue;
				if (part == "/")
				{
					sign = -1;
					continue;
				}
				string[] p = part.Split('^');
				float power = sign;
				if (p.Length > 1)
					power *= Convert.ToSingle(p[1], CultureInfo.InvariantCulture);
				UnitDefinition ud = App.QuantityTypes.FindUnit(p[0]);
				if (ud == null)
					throw new ArgumentException("Unknown unit: " + p[0]);
				for (int i = 0; i < 10; i++)
					dims[i] += ud.QuantityType.Dimensions[i] * power;
				factor *= Math.Pow(ud.Factor, power);
			}
			return UnitFor(dims, factor, text);
		}

		/// <summary>
		/// A unit symbol from the ten exponents (indexed by Enums.Dimensions), such as
		/// "kg·m^2^·s^-2^" for Base; carets enclose each power.
		/// </summary>
		public static string BuildSymbolFromDimensions(float[] dimensions, UnitSymbolType unitSymbolType)
		{
			string symbol = "";
			for (int i = 0; i < 10; i++)
			{
				if (dimensions[i] == 0)
					continue;
				if (symbol != "")
					symbol += "·";
				symbol += Names.GetBaseUnitSymbol((Dimensions)i, unitSymbolType);
				if (dimensions[i] != 1)
					symbol += "^" + dimensions[i].ToString(CultureInfo.InvariantCulture) + "^";
			}
			return symbol;
		}
	}
}
