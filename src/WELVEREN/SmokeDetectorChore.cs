/*
 * Makes smoke detectors beep at random and spawns a replacement battery; picking the battery up
 * starts the chore and replacing it completes it. Only the PhotonView owner runs the timer and
 * picks detector, spawn point and battery view id, then an RPC makes every client beep and spawn
 * the same battery. SetChoreState is emptied, so the chore stays enabled and its timer keeps
 * running whatever the state.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class SmokeDetectorChore : Chore
    {
        public SmokeDetector[] smokeDetectors = null;
        public SmokeDetectorBattery batteryPrefab = null;
        public SmokeDetectorBatterySpawn[] batterySpawns = null;
        [Header("Seconds")]
        public float maxBeepInterval = 130;

        float timer = 0;
        float timeTilNextBeep = 0;

        /// <summary>
        /// Goes up per beep and down per completion.
        /// </summary>
        int beepingDetectors = 0;

        protected override void Awake()
        {
            base.Awake();
            // Undoes the disable from base Awake so Update runs from the start; the first beep
            // comes after 1 second.
            enabled = true;
            timeTilNextBeep = 1f;
        }

        void ResetInterval()
        {
            timer = 0f;
            // Float range, so the next beep lands anywhere from 0 to maxBeepInterval seconds, up
            // to 130 by default.
            timeTilNextBeep = Random.Range(0, maxBeepInterval);
        }

        void Update()
        {
            if (!GameManager.InGame) return;
            if (phoView.IsMine)
            {
                timer += Time.deltaTime;

                if (timer > timeTilNextBeep)
                {
                    BeepRandomSmokeDetector();
                    ResetInterval();
                }
            }
        }

        void BeepRandomSmokeDetector()
        {
            // If the chosen detector is not in the Complete state, nothing beeps until the next
            // interval.
            int smokeIndex = Random.Range(0, smokeDetectors.Length);
            if(smokeDetectors[smokeIndex].GetSmokeDetectorState() == SmokeDetector.SmokeDetectorState.Complete)
            {
                beepingDetectors++;
                BeepABoi(smokeIndex);
            }
        }

        void BeepABoi(int toBeep)
        {
            int batteryIndex = Random.Range(0, batterySpawns.Length); 
            // Allocating on the owner and sending the id lets all clients give their battery copy
            // the same view id.
            int batteryViewId = PhotonNetwork.AllocateViewID(false);
            phoView.RPC("BeepABoi", RpcTarget.All,toBeep,batteryIndex,batteryViewId);
        }

        [PunRPC] 
        public void BeepABoi(int toBeepId, int batterySpawnId, int batteryViewId)
        {
            smokeDetectors[toBeepId].Beep();
            // Each client instantiates its own copy locally, matched across clients by the shared
            // view id.
            SmokeDetectorBattery battery = Instantiate(batteryPrefab).GetComponent<SmokeDetectorBattery>();
            battery.transform.position = batterySpawns[batterySpawnId].transform.position;
            battery.transform.rotation = batterySpawns[batterySpawnId].transform.rotation;
            battery.phoView.ViewID = batteryViewId;
            battery.onPickUp += Battery_onPickUp;
        }

        /// <summary>
        /// Left empty so BeginChore and CompleteChore never change the state or disable the chore.
        /// </summary>
        protected override void SetChoreState(ChoreState state)
        {
        }

        private void Battery_onPickUp(Item battery)
        {
            BeginChore(battery.GetCharacter());
        }

        public void BatteryReplaced(Character replacer)
        {
            if (phoView.IsMine)
            {
                phoView.RPC("CompleteChore", RpcTarget.All, replacer.phoView.ViewID);
            }
        }


        /// <summary>
        /// Counts one fewer beeping detector before the base rewards the replacer.
        /// </summary>
        [PunRPC] protected override void CompleteChore(int completerId)
        {
            beepingDetectors--;
            base.CompleteChore(completerId);
        }

        /// <summary>
        /// Same as the base but without adding the chore to a watch monitor.
        /// </summary>
        public override void BeginChore(Character beginner)
        {
            if(choreParticipators == null)
            {
                choreParticipators = new List<Character>();
            }
            if (!choreParticipators.Contains(beginner))
            {
                choreParticipators.Add(beginner);
                SetChoreState(ChoreState.Active);
            }
        }

    }
}
