/*
 * Zero-based, consecutive indexes naming the four mini tab pages.
 */
namespace Valsara.Advantage.Enums
{
	public enum CalcMiniTabIndexes
	{
		Units		= 0,
		Math		= 1,
		Math2		= 2,
		Minikeypad	= 3
	}
}
