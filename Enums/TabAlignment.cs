/*
 * Tab strip placement: top, left or bottom, with no right option.
 */
namespace Valsara.Advantage.Enums
{
	public enum TabAlignment
	{
		Top		= 0,
		Left	= 1,
		Bottom	= 2
	}
}
