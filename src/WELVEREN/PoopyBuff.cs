/*
 * Gives a non-Daddy character a poop effect. Apply starts the poop loop and sound and ragdolls the
 * body for 3 seconds with a push of four times buttPower along the root's negative right axis;
 * Baby characters also score pointsOnApplied. Each frame drains energy and keeps pushing the root,
 * scoring Baby characters every 0.1 seconds. Removal stops the loop and plays the stop sound.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class PoopyBuff : Buff
    {
        [Foldout("Point Party", false)]
        [SerializeField]
        int pointsPerSecond = 1;
        [Foldout("Point Party", false)]
        [SerializeField]
        string message = "poo";

        [Foldout("Point Party", false)]
        [SerializeField]
        int pointsOnApplied = 50;
        
        string poopStart = "Baby_Poop_Start";
        string poopEnd = "Baby_Poop_Stop";
        
        [Foldout("Point Party", false)]
        [SerializeField]
        string appliedMessage = "Poopy time!";
        
        [SerializeField]
        float buttPower = 1;
        
        [SerializeField]
        float energyLossPerSecond = 10f;
        
        
        float timer = 0;
        protected override void ApplyBuff()
        {
            // Daddy characters are switched off before the base apply runs, so none of the effects
            // start for them.
            if(toBuff.characterType == CharacterType.Daddy)
            {
                SetState(State.Inactive);
                return;
            }

            if(toBuff.characterType == CharacterType.Baby)
            {
                GameMode.ScorePointPartyPoints(toBuff, pointsOnApplied, appliedMessage);
            }

            toBuff.effector.PoopLoopStart();
            toBuff.PlaySound(poopStart, false);
            toBuff.ragdoll.PlayWithForce(3f, -toBuff.bodyParts.ragdollRoot.transform.right * buttPower * 4, true, false);
            base.ApplyBuff();
        }
        
        protected override void DuringBuff()
        {
            timer += Time.deltaTime;
            // Scaled by frame time, so the default 10 means 10 energy per second.
            toBuff.ChangeEnergy(-energyLossPerSecond * Time.deltaTime);

            // The timer resets to zero, so awards come at most once per frame: with the default of
            // 1 point, about ten points a second.
            if(toBuff.characterType == CharacterType.Baby && timer >= .1f)
            {
                timer = 0;
                GameMode.ScorePointPartyPoints(toBuff, pointsPerSecond, message);
            }
            toBuff.bodyParts.ragdollRoot.AddForce(-toBuff.bodyParts.ragdollRoot.transform.right * buttPower);
            base.DuringBuff();
        }

        protected override void RemoveBuff()
        {
            toBuff.effector.PoopLoopStop();
            toBuff.PlaySound(poopEnd, false);
            base.RemoveBuff();
        }


    }
}
