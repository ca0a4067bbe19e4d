/*
 * Nine content alignment positions, numbered 0 to 8 in alphabetical order of their names rather
 * than by row or column.
 */
namespace Valsara.Advantage.Enums
{
	public enum ContentAlignment
	{
		BottomCenter    = 0,
		BottomLeft      = 1,
		BottomRight     = 2,
		MiddleCenter    = 3,
		MiddleLeft      = 4,
		MiddleRight     = 5,
		TopCenter       = 6,
		TopLeft         = 7,
		TopRight        = 8
	}
}
