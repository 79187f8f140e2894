/*
 * Edible that clears PoopyBuff and OilPoopyBuff when eaten, both from its holder and from the
 * character named by characterId. When that character is not the holder, each buff removed from it
 * awards points to the holder through a short cooldown.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class ToiletPaper : Edible
    {
        private float scoreCooldown = 0.05f;
        public string CleanString = "Cleared Poopy buff";
        private int poopPoints = 250;
        private float canScoreNextTime;

        [PunRPC]
        public override void Ate(int characterId)
        {
            Character other = PhotonView.Find(characterId).GetComponent<Character>();

            if (myCharacter.buffManager.ContainsBuff(typeof(PoopyBuff)))
            {
                myCharacter.buffManager.Remove(typeof(PoopyBuff));
            }

            if (myCharacter.buffManager.ContainsBuff(typeof(OilPoopyBuff)))
            {
                myCharacter.buffManager.Remove(typeof(OilPoopyBuff));
            }

            // Points are paid only for cleaning a character other than the holder.
            if (myCharacter != other)
            {
                if (other.buffManager.ContainsBuff(typeof(PoopyBuff)))
                {
                    AwardPoints();
                    other.buffManager.Remove(typeof(PoopyBuff));
                }

                if (other.buffManager.ContainsBuff(typeof(OilPoopyBuff)))
                {
                    AwardPoints();
                    other.buffManager.Remove(typeof(OilPoopyBuff));
                }
            }

            base.Ate(characterId);
        }


        /// <summary>
        /// Awarding is throttled by scoreCooldown. When both buffs are removed in the same call,
        /// Time.time has not advanced, so the second award is skipped and only 250 points are
        /// scored.
        /// </summary>
        public void AwardPoints()
        {
            if(Time.time < canScoreNextTime)
            {
                return;
            }

            GameMode.ScorePointPartyPoints(myCharacter, poopPoints, CleanString);

            canScoreNextTime = Time.time + scoreCooldown;
        }
    }
}
