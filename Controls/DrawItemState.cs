/*
 * Item drawing states; the nonzero values are distinct powers of two, so they can be combined
 * bitwise.
 */
namespace Valsara.Advantage.Controls
{
	public enum DrawItemState
	{
		None		= 0, 
		Selected	= 1,
		Disabled	= 4,
		Focus		= 16
	}
}
