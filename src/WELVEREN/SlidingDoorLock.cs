/*
 * Toggles a sliding door's lock. Completing an interaction makes the interacting character's
 * owning client send SetLocked, with the opposite of the door's current flag, to all clients. Each
 * client sets the flag, turns the lock to its locked or open rotation, and relabels the prompt. A
 * Baby gets no prompt from the lock while the door is locked.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SlidingDoorLock : Interactable
    {
        #region Declarations
        public SlidingDoor slidingDoor;
        public Transform lockPos;
        [SerializeField]
        private Vector3 lockedRotation;
        [SerializeField]
        private Vector3 openRotation;
        #endregion

        #region Interactable
        protected override void Start()
        {
            // The single control slot and the first Lock message are set before base.Start runs.
            SetDetectedControls(new GameControlSprite.Control[1]);
            SetDetectedMessages(new string[] { "Lock" });
            base.Start();
        }

        protected override void CompleteInteraction()
        {
            if(Interacting.phoView.IsMine)
            {
                phoView.RPC("SetLocked", Photon.Pun.RpcTarget.All, !slidingDoor.locked);
            }
            base.CompleteInteraction();
        }
        #endregion

        #region RPC
        [Photon.Pun.PunRPC]
        public void SetLocked(bool isLocked)
        {
            slidingDoor.locked = isLocked;

            if (slidingDoor.locked == true)
            {
                lockPos.transform.localRotation = Quaternion.Euler(lockedRotation);
            }
            else
            {
                lockPos.transform.localRotation = Quaternion.Euler(openRotation);
            }

            // The prompt names the next action: Unlock while locked, Lock otherwise.
            SetUIInfo(slidingDoor.locked == true ? "Unlock" : "Lock");
        }
        #endregion

        #region Overrides
        public override void Detected(Character c)
        {
            if(slidingDoor.locked == true && c.characterType == CharacterType.Baby)
            {
                return;
            }
            base.Detected(c);
        }
        #endregion
    }
}
