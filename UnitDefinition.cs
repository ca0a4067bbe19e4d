namespace Valsara.Advantage
{
	/// <summary>
	/// One unit of a quantity type: a value v in this unit is v * Factor + Offset in SI units.
	/// </summary>
	public class UnitDefinition
	{
		/// <summary>Symbol, unique among all units; a caret starts a superscript.</summary>
		public string Symbol;
		/// <summary>The quantity this unit measures.</summary>
		public QuantityType QuantityType;
		/// <summary>SI value of one unit.</summary>
		public double Factor;
		/// <summary>SI value of zero units (temperatures only).</summary>
		public double Offset;

		/// <summary>
		/// Unit with its quantity, symbol and conversion to SI.
		/// </summary>
		public UnitDefinition(QuantityType quantityType, string symbol, double factor, double offset)
		{
			QuantityType = quantityType;
			Symbol = symbol;
			Factor = factor;
			Offset = offset;
		}

		public override string ToString()
		{
			return Symbol;
		}
	}
}
