/*
 * Registers entering characters with their stance component and removes that registration only
 * after a short cooldown once they leave, so quick exit and re-entry doesn't toggle the forced
 * stance. Exits queue the character in pendingExit with a matching timer in exitTimer, a parallel
 * list, and Update either cancels the entry on re-entry or deregisters once the timer reaches
 * exitcooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class StanceZone : EffectZone
    {
        [FoldoutAttribute("Stance Zone Properties", false)] [SerializeField] Stance.StanceState targetStance = Stance.StanceState.Crawling;

        public Stance.StanceState TargetStance { get { return targetStance; } }

        [FoldoutAttribute("Debug", false)] [SerializeField] List<Character> pendingExit = new List<Character>();
        List<float> exitTimer = new List<float>();

        [SerializeField] float exitcooldown = 0.25f;

        protected override void OnCharacterEntered(Character entered)
        {
            base.OnCharacterEntered(entered);
            Debug.Log("character entered stance zone.");
            entered.stance.AddStanceZone(this);
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);
            Debug.Log("character exited stance zone.");
            // A character already waiting to exit is not queued twice, so its timer keeps running.
            if (!pendingExit.Contains(exited))
            {
                pendingExit.Add(exited);
                exitTimer.Add(0);
            }
        }

        protected override void Update()
        {
            base.Update();

            // Runs after base.Update, so exits found by the base pruning this frame are already
            // queued.
            for(int i = 0; i < pendingExit.Count; i++)
            {
                // Re-entering before the cooldown runs out cancels the pending exit and keeps the
                // registration.
                if (InTheZone.Contains(pendingExit[i]))
                {
                    pendingExit.RemoveAt(i);
                    exitTimer.RemoveAt(i);
                    continue;
                }

                exitTimer[i] += Time.deltaTime;

                // With the default 0.25 s cooldown at 60 frames per second, deregistration comes
                // about 15 frames after the exit.
                if (exitTimer[i] >= exitcooldown)
                {
                    pendingExit[i].stance.RemoveStanceZone(this);
                    pendingExit.RemoveAt(i);
                    exitTimer.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
