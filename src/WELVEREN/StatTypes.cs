/*
 * Enum of stat kinds, including a combined HealthOrSick value and NONE.
 */
namespace WELVEREN
{
    public enum StatTypes
    {
        Health,
        Sickness,
        Temperature,
        HealthOrSick,
        NONE
    }
}
