/*
 * Item with a cook trigger object that callers toggle, and that moves the trigger's hierarchy to
 * layer 2 when dropped.
 */
using UnityEngine;

namespace WELVEREN.Items
{
    public class Cooker : Item
    {
        public GameObject cookTrigger;

        public void ActivateCookZoneTrigger(bool state)
        {
            cookTrigger.SetActive(state);
        }

        public override void Drop()
        {
            base.Drop();

            cookTrigger.SetLayerRecursively(2);
        }
    }
}
