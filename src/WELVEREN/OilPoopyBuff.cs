/*
 * Gives a character a flaming poop effect. Apply starts the flame loop and sound and ragdolls the
 * body for 3 seconds with a push of four times buttPower along the root's negative right axis;
 * Baby characters also score pointsOnApplied. Each frame drains energy, pushes the root the same
 * way at buttPower and scores Baby characters in 0.1-second steps. Removal stops the loop and
 * plays the stop sound.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class OilPoopyBuff : Buff
    {
        [Foldout("Point Party", false)]
        [SerializeField]
        int pointsPerSecond = 1;
        [Foldout("Point Party", false)]
        [SerializeField]
        string message = "pffft";

        [Foldout("Point Party", false)]
        [SerializeField]
        int pointsOnApplied = 100;
        [SerializeField]
        float energyLossPerSecond = 10f;
        
        [Foldout("Point Party", false)]
        [SerializeField]
        string appliedMessage = "Flammable diarrhea";
        
        string poopStart = "Baby_Poop_Start";
        string poopEnd = "Baby_Poop_Stop";
        
        [SerializeField]
        float buttPower = 1;
        
        float timer = 0;
        protected override void ApplyBuff()
        {
            if(toBuff.characterType == CharacterType.Baby)
            {
                GameMode.ScorePointPartyPoints(toBuff, pointsOnApplied, appliedMessage);
            }
            toBuff.effector.FlamePoopLoopStart();
            toBuff.PlaySound(poopStart, false);
            toBuff.ragdoll.PlayWithForce(3f, -toBuff.bodyParts.ragdollRoot.transform.right * buttPower * 4, true, false);
            base.ApplyBuff();
        }
        
        protected override void DuringBuff()
        {
            timer += Time.deltaTime;
            // Scaled by frame time, so the default 10 drains 10 energy a second; a 0.02-second
            // frame removes 0.2.
            toBuff.ChangeEnergy(-energyLossPerSecond * Time.deltaTime);

            // The timer resets to zero instead of subtracting 0.1, so at most one award lands per
            // frame, roughly ten a second at high frame rates.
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
            toBuff.effector.FlamePoopLoopStop();
            toBuff.PlaySound(poopEnd, false);
            base.RemoveBuff();
        }


    }
}
