/*
 * A timed form that, once treeFormCooldown seconds have passed, lets the character spend
 * energyCost energy to end it early by pressing action with empty hands. Removal by any route,
 * including the countdown, applies treeForm for maxDuration seconds through the buff manager.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DaddyForm : Buff
    {
        [SerializeField]
        private float maxDuration = 10;
        [SerializeField]
        private float treeFormCooldown = 15f;

        [SerializeField]
        private Buff treeForm;



        private float buffTime = 15f;
        private float energyCost = 75f;

        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            

            // Zeroed on each activation, so a reused pooled instance waits the full cooldown
            // again.
            buffTime = 0;
        }


        protected override void DuringBuff()
        {
            base.DuringBuff();

            buffTime += Time.deltaTime;

            //Check requirements for the tree form
            if (buffTime > treeFormCooldown && toBuff.inventory.curItem == null && toBuff.controls.actionDown && toBuff.stats.Energy >= energyCost)
            {
                // Energy is spent first; deactivating then runs RemoveBuff, which adds treeForm.
                toBuff.ChangeEnergy(-energyCost);
                SetState(State.Inactive);

            }
        }

        private void RemoveBuffRPC()
        {
      


        }

        protected override void RemoveBuff()
        {
            base.RemoveBuff();

            toBuff.buffManager.Buff(treeForm, maxDuration);
        }
    }
}
