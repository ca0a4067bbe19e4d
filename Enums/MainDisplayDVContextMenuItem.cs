/*
 * Main display menu entries, separators included, numbered 0 to 8 without gaps.
 */
namespace Valsara.Advantage.Enums
{
	public enum MainDisplayDVContextMenuItem
	{
		Copy		= 0,
		Paste		= 1,
		Seperator1	= 2,
		Clear		= 3,
		Seperator2	= 4,
		Convert		= 5,
		Seperator3	= 6,
		Decimal		= 7,
		Fraction	= 8
	};
}
