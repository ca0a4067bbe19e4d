/*
 * Systems of units: SI, which is the zero default, or English.
 */
namespace Valsara.Advantage.Enums
{
	public enum UnitSystems
	{
		SI			= 0,
		English		= 1
	}
}
