/*
 * Tab kinds with values that are not consecutive: 2 has no member.
 */
namespace Valsara.Advantage.Enums
{
	public enum TabTypes
	{
		Main		= 1,
		Mini		= 3,
		Statistics	= 4,
		Timers		= 5,
		References	= 6,
		EstimatorLength	= 7,
		EstimatorArea	= 8,
		EstimatorVolume	= 9
	}
}
