/*
 * Enums for the two character kinds, plus an option that also allows Both.
 */
using UnityEngine;

namespace WELVEREN
{
    public enum CharacterType
    {
        Baby,
        Daddy
    } //CharacterType

    public enum CharacterTypeOption
    {
        Baby,
        Daddy,
        Both
    }
}
