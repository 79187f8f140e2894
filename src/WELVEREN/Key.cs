/*
 * A key edible whose colliders switch off when it enters the undetectable state, and which is held
 * kinematic every frame while undetectable.
 */
using UnityEngine;
using WELVEREN;

namespace WELVEREN
{
    public class Key : Edible
    {
        public KeySlot myKeySlot;

        protected override void EnterUndetectableState()
        {
            base.EnterUndetectableState();
            colliders.Deactivate();
        }

        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();
            SetKinematic(true);
        }
    }
}
