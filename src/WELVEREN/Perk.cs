/*
 * Base component for perks, each of which receives its owning character through Initialize.
 */
using UnityEngine;

namespace WELVEREN
{
    public abstract class Perk : MonoBehaviour
    {
        public abstract void Initialize(Character myCharacter);
    }
}
