/*
 * Kinds of list button, numbered 0 to 3 without gaps.
 */
namespace Valsara.Advantage.Enums
{
	public enum ListButtonType
	{
		Solver			= 0, 
		Member			= 1,
		Memory			= 2,
		Financial		= 3
	}
}
