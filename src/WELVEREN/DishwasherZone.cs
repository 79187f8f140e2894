/*
 * Adds drowning and burning to the temperature zone's effect for each occupant, and clears
 * drowning when they leave.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DishwasherZone : TemperatureZone
    {
        protected override void ApplyEffect()
        {
            base.ApplyEffect();
            for (int i = 0; i < inTheZone.Count; i++)
            {
                inTheZone[i].stats.SetDrowning(true);
                inTheZone[i].stats.SetBurning(true);
            }
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);
            // Runs after the base exit handling; only the drowning flag is reset here.
            exited.stats.SetDrowning(false);
        }
    }
}
