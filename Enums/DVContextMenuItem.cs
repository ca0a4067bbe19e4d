/*
 * Context menu entries numbered 0 to 12 with no gaps, with the separators counted as entries, so
 * the values follow menu order including the dividers.
 */
namespace Valsara.Advantage.Enums
{
    public enum DVContextMenuItem
    {
        Copy            = 0,
        Paste           = 1,
        Seperator1      = 2,
        Clear           = 3,
        ClearAll        = 4,
        Seperator2      = 5,
        Recall          = 6,
        RecallUnits     = 7,
        Seperator3      = 8,
        Convert         = 9,
        Seperator5      = 10,
        Decimal         = 11,
        Fraction        = 12
    }
}
