using System.Collections;

namespace Valsara.Advantage
{
	/// <summary>
	/// The units of one quantity type in the order they were added, looked up by symbol.
	/// </summary>
	public class UnitDefinitionsCollection : IEnumerable
	{
		private ArrayList list = new ArrayList();
		private Hashtable bySymbol = new Hashtable();

		public UnitDefinitionsCollection()
		{
		}

		/// <summary>The unit with this symbol, or null.</summary>
		public UnitDefinition this[string symbol]
		{
			get {return (UnitDefinition)bySymbol[symbol];}
		}

		/// <summary>The unit at this position.</summary>
		public UnitDefinition this[int index]
		{
			get {return (UnitDefinition)list[index];}
		}

		/// <summary>Number of units.</summary>
		public int Count
		{
			get {return list.Count;}
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		/// <summary>
		/// Adds a unit to the quantity type; the two flags make it the type's default SI or
		/// English unit.
		/// </summary>
		public UnitDefinition CreateUnitDefinition(QuantityType quantityType, string symbol, double factor, bool defaultSI, bool defaultEnglish)
		{
			UnitDefinition ud = new UnitDefinition(quantityType, symbol, factor, 0);
			list.Add(ud);
			bySymbol[symbol] = ud;
			if (defaultSI)
				quantityType.DefaultSIUnitDefinition = ud;
			if (defaultEnglish)
				quantityType.DefaultEnglishUnitDefinition = ud;
			return ud;
		}
	}
}
