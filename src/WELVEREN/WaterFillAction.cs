/*
 * Toggles a water zone: it stops the zone if it is filling and otherwise starts filling.
 */
using UnityEngine;

namespace WELVEREN
{
    public class WaterFillAction : MonoBehaviour
    {
        public WaterZone toFill;
        public void DoAction()
        {
            if (toFill.currentState != WaterZone.State.Filling)
            {
                toFill.StartFill();
            }
            else
            {
                toFill.StopFill();
            }
        }
    }
}
