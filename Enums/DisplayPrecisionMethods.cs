/*
 * Ways to limit displayed precision: fixed decimal places or significant figures.
 */
namespace Valsara.Advantage.Enums
{
	public enum DisplayPrecisionMethods
	{
		DecimalPlaces		= 0,
		SignificantFigures	= 1
	}
}
