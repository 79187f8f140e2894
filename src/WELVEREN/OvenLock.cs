/*
 * An interactable oven lock. Each completed interaction toggles the lock, which swaps the light
 * material, plays a sound, flips the prompt text and, when locking, forces every dial off. A daddy
 * locking the oven earns party points once. The lock state is synced over the Photon stream and is
 * only reapplied on a client when it changes.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class OvenLock : Interactable
    {
        [SerializeField] private OvenDial[] dials;
        public MeshRenderer LockLight;
        public Material locked, unlocked;
        private string lockSoundEvent = "Oven_Lock";
        private string unlockSoundEvent = "Oven_Unlock";
        [SerializeField] private string pointMessage = "Locked the Oven";
        [SerializeField] private int pointsToAward = 100;

        public bool ovenLocked;
        private bool awardedPoints;

        protected override void CompleteInteraction()
        {
            // AwardPoints runs before the toggle, so its !ovenLocked check means the oven is about
            // to be locked.
            AwardPoints();
            base.CompleteInteraction();
            SetLocked(!ovenLocked);
        }

        private void AwardPoints()
        {
            // Nothing in this class resets awardedPoints, so an instance gives its points at most
            // once.
            if (!awardedPoints && !ovenLocked && Interacting && Interacting.characterType == CharacterType.Daddy)
            {
                awardedPoints = true;
                GameMode.ScorePointPartyPoints(Interacting, pointsToAward, pointMessage);
            }
        }

        private void SetLocked(bool state)
        {
            ovenLocked = state;
            if (ovenLocked)
            {
                LockLight.material = locked;
                PlaySound(lockSoundEvent);
                SetUIInfo("Unlock");
                for (int i = 0; i < dials.Length; i++)
                {
                    dials[i].ForceOff();
                }
            }
            else
            {
                LockLight.material = unlocked;
                ovenLocked = false;
                SetUIInfo("Lock");
                PlaySound(unlockSoundEvent);
            }
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            stream.SendNext(ovenLocked);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            bool locked = (bool)stream.ReceiveNext();

            // Skipping unchanged values keeps the lock sound from replaying on every stream read.
            if (locked != ovenLocked)
            {
                SetLocked(locked);
            }
        }
    }
}
