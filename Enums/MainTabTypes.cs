/*
 * Main tab kinds, numbered 0 to 8 with Keypad first.
 */
namespace Valsara.Advantage.Enums
{
	public enum MainTabTypes
	{
		Keypad		= 0,
		Solver		= 1,
		Tape		= 2,
		Memory		= 3,
		Statistics	= 4,
		Timers		= 5,
		Reference	= 6,
		Estimator	= 7,
		Financial	= 8
	}
}
