/*
 * A pacifier edible that can be taken from its holder. When someone other than the holder eats it
 * and it carries a buff, the holder scores party points. The binkey is then dropped, the eater
 * gets the buff, and the binkey becomes an undetectable, collider-less, kinematic object in the
 * eater's mouth. When the holder eats it, the buff is cleared and normal eating runs. SetToNone
 * makes it detectable again.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Binkey : Edible
    {
        [Homebrew.Foldout("Binkey Properties", false)]
        public int daddyHealthEffectPower;
        [Homebrew.Foldout("Binkey Properties", false)]
        public int daddySicknessEffectPower;
        [Homebrew.Foldout("Binkey Properties", false)]
        public int daddyEnergyEffectPower;

        public string onSwitch = "Turned off";
        int binkeyPoints = 100;

        protected override void EnterUndetectableState()
        {
            base.EnterUndetectableState();
            colliders.Deactivate();
            SetKinematic(true);
        }

        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();
            // Kinematic is forced again every update while the binkey is undetectable.
            SetKinematic(true);
        }

        [PunRPC]
        public override void Ate(int characterId)
        {
            Character who = PhotonView.Find(characterId).GetComponent<Character>();

            if(myCharacter != who)
            {
                // With no buff, an eat call from another character does nothing at all.
                if (onEatBuff != null)
                {
                    // The points go to myCharacter, the current holder, not to the eater.
                    GameMode.ScorePointPartyPoints(myCharacter, binkeyPoints, onSwitch);

                    Drop();
                    who.buffManager.Buff(onEatBuff, buffDuration);
                    SetStateUndetectable();
                    // Parented to the parent of the mouth child at zero local offset, so it sits
                    // at that parent's origin.
                    transform.parent = who.bodyParts.mouthPosChild.parent;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                }
            } else
            {
                // Clears the buff on this instance for good before eating through the base path.
                onEatBuff = null;
                base.Ate(characterId);
            }

        }

        public void SetToNone() 
        {
            SetStateDetectable();
        }
    }
}
