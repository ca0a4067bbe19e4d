/*
 * The first three values, 0 to 2, are whole-table views (table layout, alphabetical, numeric), and
 * the values 3 to 11 are chemical element families.
 */
namespace Valsara.Advantage.Enums
{
    public enum ElementGroups
    {
        PeriodicTable           = 0,
        AllAlpha                = 1,
        AllNumeric              = 2,
        AlkaliMetals            = 3,
        AlkalineEarthMetals     = 4,
        TransitionMetals        = 5,
        LanthanideSeries        = 6,
        ActinideSeries          = 7,
        OtherMetals             = 8,
        Nonmetals               = 9,
        NobleGases              = 10,
        Other                   = 11
    }
}
