/*
 * Handles the blender base's interaction. When a character holding a cup reaches an empty base, it
 * points the right hand at the base's cup slot and attaches the cup on completion. When a cup is
 * attached and the character holds an item, the owning client broadcasts a Blend RPC on the cup.
 * The right-hand target saved at Start is put back when the interaction exits.
 */
using UnityEngine;

namespace WELVEREN
{
    public class BlenderBase_Interactable : Interactable
    {
        [SerializeField]
        private BlenderBase myBase;
        private string blenderOn = "Blender_TurnOn";

        private HandTarget rightHandTargetBackup;

        protected override void Start()
        {
            base.Start();
            rightHandTargetBackup = rightHandTarget;
        }

        protected override void EnterInteractingState()
        {
            if(myBase.AttachedCup == null && Interacting.inventory.curItem is BlenderCup)
            {
                rightHandTarget = myBase.cupReplacePosition; 
            }

            base.EnterInteractingState();
        }

        protected override void CompleteInteraction()
        {
            if (myBase.AttachedCup == null && Interacting.inventory.curItem is BlenderCup)
            {
                (Interacting.inventory.curItem as BlenderCup).SetAttachedBase(myBase);
            }
            else if(myBase.AttachedCup != null && Interacting.inventory.curItem != null && Interacting.phoView.IsMine)
            {
                PlaySound(blenderOn);
                // Sends speed 2 to all clients, so the cup's fill eases over half a second.
                myBase.AttachedCup.phoView.RPC("Blend", Photon.Pun.RpcTarget.All, Interacting.inventory.curItem.phoView.ViewID, 2f);
            }
            base.CompleteInteraction();
        }

        protected override void ExitInteractingState()
        {
            base.ExitInteractingState();
            rightHandTarget = rightHandTargetBackup;
        }
    }
}
