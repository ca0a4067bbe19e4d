/*
 * Contexts a unit conversion applies to, numbered 0 to 8 without gaps.
 */
namespace Valsara.Advantage.Enums
{
	public enum UnitConvertTypes
	{
		MainDisplay			= 0,
		MainDisplayPopup    = 1,
		Label				= 2,
		Solver				= 3,
		Financial			= 4,
		Statistics			= 5,
		Timers				= 6,
		Tape				= 7,
		Memory				= 8
	}
}
