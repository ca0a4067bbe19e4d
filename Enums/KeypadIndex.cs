/*
 * Keypad identifiers start at 1 and have no zero member, so default(KeypadIndex) is not a named
 * value, and 13 has no member before Financial at 18.
 */
namespace Valsara.Advantage.Enums
{
    public enum KeypadIndex
    {
        Math1           = 1,
        Math2           = 2,
        Solver          = 3,
        Memory          = 4,
        Tape            = 5,
        TabsOptionsHelp = 6,
        PopupDialog     = 7,
        Statistics      = 8,
        CountdownTimer  = 9,
        Stopwatch       = 10,
        Timers          = 11,
        References      = 12,
        MainKeypadWithTabs = 14,
        MiniUnits       = 15,
        MiniMath        = 16,
        TabMini			= 17,
		Financial		= 18
    }
}
