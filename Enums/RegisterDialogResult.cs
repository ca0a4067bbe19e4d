/*
 * Outcome of the registration dialog; Cancel is zero and so the default.
 */
namespace Valsara.Advantage.Enums
{
	public enum RegisterDialogResult
	{
		Cancel  = 0,
		Evaluate = 1,
		Register = 2
	}
}
