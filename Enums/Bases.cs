/*
 * Number bases, numbered 0 to 3 in ascending radix from binary to hexadecimal.
 */
namespace Valsara.Advantage.Enums
{
	public enum Bases
	{
		Bin = 0,
		Oct = 1,
		Dec = 2,
		Hex = 3
	}
}
