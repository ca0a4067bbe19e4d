namespace Valsara.Advantage
{
	// Contains unit measurement types
	public class QuantityType
	{
		public UnitDefinitionsCollection UnitDefinitions;
		
		public UnitDefinition DefaultSIUnitDefinition;
		public UnitDefinition DefaultEnglishUnitDefinition;
		
		public string Name = "";
		/// <summary>
		/// Indexes follow this order; a custom type's name and symbol depend on it.
		/// </summary>
		public float[] Dimensions = new float[10]; // indexed by Enums.Dimensions: Mass, Length, Temperature, SubstanceAmount, ElectricCurrent, LuminousIntensity, PlaneAngle, SolidAngle, Time, Currency
		public bool IsBuiltIn = true;
		
		/// <summary>
		/// Keeps the caller's array itself, so later changes to it show here.
		/// </summary>
		public QuantityType(string name, float[] dimensions)
		{
			UnitDefinitions = new UnitDefinitionsCollection ();
			Name = name;
			Dimensions = dimensions;
		}
		/// <summary>
		/// Builds a custom type's name from its dimensions: ten values joined by commas. Assumes
		/// dimensions has at least ten entries; a shorter array throws.
		/// </summary>
		public QuantityType(float[] dimensions)// User defined
		{
			UnitDefinitions = new UnitDefinitionsCollection ();
			Dimensions = dimensions;
			for(int i = 0; i < 10; i++)
			{
				if(i < 9)
					Name += dimensions[i].ToString() + ",";
				else
					Name += dimensions[i].ToString();
			}
			// Marks the type user defined, unlike the constructor taking a name.
			IsBuiltIn = false;
			
			//Create Units.
			UnitDefinitions.CreateUnitDefinition(this, DimensionalMath.BuildSymbolFromDimensions(Dimensions, Enums.UnitSymbolType.Base),1,true, false); // assumes the Dimensions are in the Base form pattern.
			
		}
		public override string ToString()
		{
			return Name;
		}
	}
}
