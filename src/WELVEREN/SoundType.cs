/*
 * Enum of three sound loudness levels, from Quiet through Normal to Louad.
 */
namespace WELVEREN
{
    public enum SoundType
    {
        Quiet,
        Normal,
        Louad
    }
} //WELVEREN
