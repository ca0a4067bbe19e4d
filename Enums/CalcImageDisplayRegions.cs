namespace Valsara.Advantage.Enums
{
    /// <summary>
    /// Display regions count up from 1 after None, matching the numbers in the trailing comments.
    /// </summary>
    public enum CalcImageDisplayRegions
    {
        None = 0,
        FIS,            // 1 FIS
        DEC,            // 2 #DEC
        YValue,         // 3 Y
        XValue,         // 4 X
        Stack,          // 5 Stack
        UnitType,       // 6 Type
        ConvertUnits,   // 7 Convert units
    }
}
