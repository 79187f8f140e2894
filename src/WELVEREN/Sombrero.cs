/*
 * A skin that multiplies its character's drink boosts by 1.3 once applied.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Sombrero : SkinScript
    {
        protected override void Apply()
        {
            base.Apply();
            myCharacter.MultiplyDrinkBoosts(1.3f);
        }
    }
}
