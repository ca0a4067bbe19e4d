/*
 * Registration status; Demo is zero, so an unset value reads as Demo.
 */
namespace Valsara.Advantage.Enums
{
	public enum RegistrationType
	{
		Demo       = 0,
		Registered = 1
	}
}
