/*
 * Groups of physical constants, with All at zero ahead of the eight specific categories.
 */
namespace Valsara.Advantage.Enums
{
	public enum ConstantGroups
	{
		All						= 0,
		AdoptedValues			= 1,
		AtomicAndNuclear		= 2,
		Electromagnetic			= 3,
		EnergyEquivalents		= 4,
		NonSIUnits				= 5,
		PhysicoChemical			= 6,
		Universal				= 7,
		XrayValues				= 8,
	}
}
