/*
 * The three states of matter an element can have: solid, liquid or gas.
 */
namespace Valsara.Advantage.Enums
{
    public enum ElementStates
    {
        Solid   = 0,
        Liquid  = 1,
        Gas     = 2
    }
}
