/*
 * Kinds of panel dialog, numbered 0 to 3 without gaps.
 */
namespace Valsara.Advantage.Enums
{
    public enum PanelDialogType
    {
        SolverFields    = 0,
        Memory          = 1,
        SelectUnits     = 2,
        ConvertUnits    = 3
    }
}
