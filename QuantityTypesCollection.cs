using System.Collections;

namespace Valsara.Advantage
{
	/// <summary>
	/// The quantity types in the order they were added, looked up by name.
	/// </summary>
	public class QuantityTypesCollection : IEnumerable
	{
		private ArrayList list = new ArrayList();
		private Hashtable byName = new Hashtable();

		/// <summary>The quantity type with this name, or null.</summary>
		public QuantityType this[string name]
		{
			get {return (QuantityType)byName[name];}
		}

		/// <summary>Number of quantity types.</summary>
		public int Count
		{
			get {return list.Count;}
		}

		/// <summary>Adds a quantity type.</summary>
		public void Add(QuantityType quantityType)
		{
			list.Add(quantityType);
			byName[quantityType.Name] = quantityType;
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		/// <summary>
		/// The first quantity type with these dimension exponents, or null.
		/// </summary>
		public QuantityType Find(float[] dimensions)
		{
			foreach (QuantityType qt in list)
			{
				bool same = true;
				for (int i = 0; i < 10; i++)
				{
					if (qt.Dimensions[i] != dimensions[i])
						same = false;
				}
				if (same)
					return qt;
			}
			return null;
		}

		/// <summary>The unit with this symbol in any quantity type, or null.</summary>
		public UnitDefinition FindUnit(string symbol)
		{
			foreach (QuantityType qt in list)
			{
				UnitDefinition ud = qt.UnitDefinitions[symbol];
				if (ud != null)
					return ud;
			}
			return null;
		}
	}
}
