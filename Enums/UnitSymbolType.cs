/*
 * Styles for writing unit symbols; Base is zero and the default.
 */
namespace Valsara.Advantage.Enums
{
	public enum UnitSymbolType
	{
		Base		= 0, 
		English		= 1,
		Dimensions	= 2
	}
}
