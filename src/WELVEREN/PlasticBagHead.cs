/*
 * Animates a held plastic bag onto a character's head and makes them choke. Apply marks the
 * character suffocating and undetectable and requires the held item to be a PlasticBag. Each frame
 * runs stages in order, returning early until each is done: lift the bag above the head, play the
 * put-on sound and pause, settle it onto the head, then fix it there and ragdoll. After that, the
 * choke sound follows lost oxygen and the body twists while oxygen lasts. Removal puts the bag
 * mesh back under the bag.
 */
using System;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class PlasticBagHead : Buff
    {
        [SerializeField]
        Vector3 rotOffset;
        PlasticBag myBag;
        string bagChokingStartEvent = "Plastic_Bag_Choke_Start";
        string bagChokingStopEvent = "Plastic_Bag_Choke_Stop";
        string bagOnEvent = "Plastic_Bag_Put_On";
        string bagOffEvent = "Plastic_Bag_Take_Off";

        string chokeRTPC = "Choke";

        float stepOneTimer = 0, stepTwoTimer = 0, stepThreeTimer = 0, spinTime = 0;
        /// <summary>
        /// One-shot flags, so the put-on sound, the final attach and the death sound each happen
        /// once per apply.
        /// </summary>
        bool stepTwoComplete, stepsComplete, bagSoundDone;
        const float stepOneTime = 1f;
        const float stepTwoTime = 1f;
        const float stepThreeTime = 1f;

        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            // Every stage field is reset so a re-applied buff starts again from the first stage.
            stepsComplete = false;
            stepTwoComplete = false;
            bagSoundDone = false;
            stepOneTimer = 0;
            stepTwoTimer = 0;
            stepThreeTimer = 0;
            spinTime = 0;
            toBuff.stats.SetSuffocating(true);
            toBuff.SetCanDetect(false);
            myBag = toBuff.inventory.curItem as PlasticBag;

            // Without a held bag, the buff switches itself off and zeroes the choke parameter.
            if(myBag == null)
            {
                Debug.LogError("A plastic bag could not be found! Oh no! Canceling buff");
                SetState(State.Inactive);
                SoundManager.SetRTPC(chokeRTPC, 0, toBuff.gameObject);
                return;
            }
            GameMode.ScorePointPartyPoints(toBuff, 100, "Suffocating in plastic");
            myBag.SetHandTargets();
            
        }
        
        protected override void DuringBuff()
        {
            if(!myBag) { return;}

            // On death, the stop sound plays once and that frame skips the rest; later frames
            // carry on as before.
            if(toBuff.dead && !bagSoundDone)
            {
                myBag.PlaySound(bagChokingStopEvent, false);
                bagSoundDone = true;
                return;
            }

            base.DuringBuff();
            if(myBag.GetCharacter().myVehicle)
            {
                myBag.GetCharacter().myVehicle.ExitVehicle();
            }
            // Stage one lasts about a third of a second, since the timer grows at three times
            // frame speed. The target sits 0.2 above the bag mesh's parent under the hat holder,
            // and the bag blends toward it by the timer.
            if(stepOneTimer < stepOneTime)
            {
                stepOneTimer += Time.deltaTime * 3f;

                

                StaticTransform.Parent = toBuff.modelSwapper.GetBabyMesh().hatHolder;
                myBag.MeshSkinTransform.transform.parent = toBuff.modelSwapper.GetBabyMesh().hatHolder;
                StaticTransform.LocalPosition = myBag.MeshSkinTransform.GetParent(false).localPosition + Vector3.up * .2f;
                StaticTransform.LocalRotation = myBag.MeshSkinTransform.GetParent(false).localRotation;
                StaticTransform.LocalScale = myBag.MeshSkinTransform.GetParent(false).localScale;
                myBag.MeshSkinTransform.transform.Lerp(StaticTransform.transform, stepOneTimer);
                return;
            }
            if(!stepTwoComplete)
            {
                stepTwoComplete = true;
                myBag.PlaySound(bagOnEvent);
            }
            // Stage two is a pause of about a tenth of a second.
            if(stepTwoTimer < stepTwoTime)
            {
                stepTwoTimer += Time.deltaTime * 10f;
                return;
            }
            // In stage three, about a quarter of a second, the bag moves and scales toward the
            // parent's pose by the rising timer. The frame that takes the timer to 1 lands it
            // exactly, since Vector3.Lerp clamps its factor.
            if(stepThreeTimer < stepThreeTime)
            {
                stepThreeTimer += Time.deltaTime * 4f;
                
                StaticTransform.LocalPosition = myBag.MeshSkinTransform.GetParent(false).localPosition;
                StaticTransform.LocalRotation = myBag.MeshSkinTransform.GetParent(false).localRotation;
                myBag.MeshSkinTransform.transform.position = Vector3.Lerp(myBag.MeshSkinTransform.transform.position, StaticTransform.transform.position, stepThreeTimer);
                myBag.MeshSkinTransform.transform.localScale = Vector3.Lerp(myBag.MeshSkinTransform.transform.localScale, StaticTransform.LocalScale, stepThreeTimer);
                return;
            }
            if(!stepsComplete)
            {
                stepsComplete = true;
                myBag.PlaySound(bagChokingStartEvent);
                myBag.MeshSkinTransform.transform.parent = toBuff.modelSwapper.GetBabyMesh().hatHolder;
                myBag.MeshSkinTransform.transform.LocalReset();
                myBag.MeshSkinTransform.SetMeshParent(null);
                myBag.ClearHandTargets();
                // A 1e7-second ragdoll keeps the body limp for as long as the buff lasts; removal
                // stops it.
                myBag.GetCharacter().ragdoll.Play(1e7f, true);
            }
            if(toBuff.phoView.IsMine)
            {
                // The parameter rises as oxygen falls: 40 oxygen gives 60.
                SoundManager.SetRTPC(chokeRTPC, 100f - myBag.GetCharacter().stats.oxygen, myBag.gameObject);
            }
            if(myBag.GetCharacter().stats.oxygen > 0f)
            {
                // PingPong minus 1 swings spin between -1 and 1 at a jittered rate. Torque scales
                // with oxygen times 0.02, so 100 oxygen doubles the base 15 and it fades to
                // nothing at zero.
                spinTime += Time.deltaTime * UnityEngine.Random.Range(1.5f, 2.0f);
                float spin = Mathf.PingPong(spinTime, 2f) -1f;
                myBag.GetCharacter().bodyParts.ragdollRoot.AddTorque(spin * (-myBag.GetCharacter().bodyParts.ragdollRoot.transform.forward + -myBag.GetCharacter().bodyParts.ragdollRoot.transform.right) * 15f * (myBag.GetCharacter().stats.oxygen * .02f), ForceMode.VelocityChange);
            }
            // The buff ends once someone else holds the bag.
            if(myBag.GetCharacter() != toBuff)
            {
                SetState(State.Inactive);
            }
        }
        

        protected override void RemoveBuff()
        {
            base.RemoveBuff();
            if(myBag)
            {
                myBag.PlaySound(bagOffEvent);
                myBag.PlaySound(bagChokingStopEvent);
                myBag.ClearHandTargets();

                // Undoes the attach by putting the mesh transform back under the bag and the mesh
                // parent back under it, both with reset local poses.
                myBag.MeshSkinTransform.transform.parent = myBag.transform;
                myBag.MeshSkinTransform.transform.LocalReset();
                myBag.MeshSkinTransform.meshParent.parent = myBag.MeshSkinTransform.transform;
                myBag.MeshSkinTransform.meshParent.LocalReset();
            }
            
            toBuff.ragdoll.Stop();
            toBuff.stats.SetSuffocating(false);
            toBuff.SetCanDetect(true);
        }
    }
}
