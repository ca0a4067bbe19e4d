/*
 * Physical dimensions plus Currency as a tenth entry, with values running 0 to 9 without gaps.
 */
namespace Valsara.Advantage.Enums
{
	public enum Dimensions
	{
		Mass                = 0,
		Length              = 1,
		Temperature         = 2,
		SubstanceAmount     = 3,
		ElectricCurrent     = 4,
		LuminousIntensity   = 5,
		PlaneAngle          = 6,
		SolidAngle          = 7,
		Time                = 8,
		Currency            = 9
	}
}
