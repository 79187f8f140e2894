/*
 * Holds a Floaty given through SetFloaty and releases it on removal. The floaty is parented to the
 * room, left free with physics and colliders back on, and its mesh is moved under its scale
 * transform and reset before a removal sound plays. Eating and drinking are then re-enabled.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class FloatyBuff : Buff
    {
        public Floaty newFloaty;
        public float upForcee = 250f;
        string floatyRemove = "Floaty_Remove";
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
        }

        protected override void DuringBuff()
        {
            base.DuringBuff();
        }

        protected override void RemoveBuff()
        {
            // A null floaty skips the release but still restores eating and drinking.
            if(newFloaty != null)
            {
                newFloaty.SetRoomAsParent();

                newFloaty.SetToNone();
                newFloaty.SetKinematic(false);
                newFloaty.colliders.Activate();
                

                newFloaty.meshScale.transform.parent = newFloaty.babyScale.transform;
                newFloaty.meshScale.transform.LocalReset();

                newFloaty.PlaySound(floatyRemove);
            }
            toBuff.SetCanEat(true);
            toBuff.SetCanDrink(true);

            base.RemoveBuff();
        }

        public void SetFloaty(Floaty floaty)
        {
            this.newFloaty = floaty;
        }
    }
}
