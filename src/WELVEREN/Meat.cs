/*
 * Meat cooks through an ordered list of CookState entries and spoils while left uncooked. On the
 * owning client, a cook coroutine times the current state; when its cookTime passes, it broadcasts
 * ChangeState so every client advances together. A separate spoil coroutine, paused while cooking
 * or refrigerated, broadcasts SetSpoiled when the state's spoilTime runs out. Each state change
 * copies that state's effect powers and sick chance onto the item, and stopping on a success state
 * raises onSuccessfulCook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class Meat : Edible
    {
        public delegate void CookAction(Character cooker);
        public event CookAction onSuccessfulCook;

        /// <summary>
        /// This is an index into cookStates, or SPOILED (-1) once the meat has spoiled.
        /// </summary>
        protected int currentState;

        public CookState[] cookStates;
        private bool isSpoiled;

        protected const int SPOILED = -1;

        private float cookTimer = 0f;
        private float spoilTimer = 0f;

        public float sickChance = 100f;

        Coroutine cookRoutine;
        Coroutine spoilRoutine;

        bool refridgerated = false;

        private string startSizzle = "FoodSizzle";
        private string stopSizzle = "FoodSizzleStop";

        [System.Serializable]
        public class CookState
        {
            public string stateName;
            public bool successState;
            [Header("The time it needs to cook to reach the next state:")]
            public float cookTime = 1f;

            private Meat myMeat;

            public int newHealthEffectPower, newSicknessEffectPower, newEnergyEffectPower;
            public float newSickChance;

            public bool canSpoil = true;
            public float spoilTime = 60f;
        }

        protected override void Awake()
        {
            base.Awake();

            // Awake starts spoiling at state 0, so cookStates needs at least one entry.
            currentState = 0;
            BeginSpoil();
        }

        //local
        public override void StartCook()
        {
            if (currentState == SPOILED)
                return;

            OnBeginCook(currentState);

            if (phoView.IsMine)
            {
                if (cookRoutine != null)
                {
                    StopCoroutine(cookRoutine);
                    cookRoutine = null;
                }

                // No coroutine is started in the last state, so cooking stops there. With three
                // states, reaching index 2 leaves cookRoutine null and IsCooking false.
                if (currentState < cookStates.Length - 1)
                    cookRoutine = StartCoroutine(CookMeat());
            }

            StopSpoil();
        }

        //local
        public override void StopCook()
        {
            OnStopCook(currentState);

            PlaySound(stopSizzle);

            if (cookRoutine != null)
            {
                StopCoroutine(cookRoutine);
                cookRoutine = null;
            }

            // Success is checked on the state cooking stops in. ChangeState calls this before
            // advancing, so leaving a success state also fires the event.
            if (currentState != SPOILED && cookStates[currentState].successState)
                OnSuccessfulCook();

            BeginSpoil();
        }

        //only run on one client (it's mine)
        IEnumerator CookMeat()
        {
            PlaySound(startSizzle);

            while (true)
            {
                if (!isSpoiled)
                {
                    // cookTimer is reset only in ChangeState, so progress survives StopCook and
                    // resumes on the next StartCook.
                    cookTimer += Time.deltaTime;
                    Debug.Log("Cooking");
                    // Progress is the fraction of this state's cookTime completed, e.g. 0.5 after
                    // 1 s of a 2 s state.
                    DuringCook(cookTimer / cookStates[currentState].cookTime);
                    if (phoView.IsMine && cookTimer > cookStates[currentState].cookTime)
                    {
                        // The RPC runs ChangeState on every client. yield break ends this routine,
                        // and the StartCook inside ChangeState starts the routine for the next
                        // state.
                        phoView.RPC("ChangeState", RpcTarget.All, currentState + 1);
                        yield break;
                    }
                }

                yield return null;
            }
        }

        [PunRPC]
        public void ChangeState(int id)
        {
            // StopCook runs first so it still sees the old state. OnStateChange also runs before
            // currentState is updated, so overrides can read the previous state.
            StopCook();
            OnStateChange(id);
            cookTimer = 0f;
            currentState = id;

            if (id == SPOILED)
                isSpoiled = true;

            StartCook();
        }

        /// <summary>
        /// This does nothing when the meat is spoiled, refrigerated, in a state that can't spoil,
        /// or already spoiling, so repeated calls never start a second routine.
        /// </summary>
        public void BeginSpoil()
        {
            if (currentState == SPOILED || refridgerated || !cookStates[currentState].canSpoil)
                return;

            if (cookStates[currentState].canSpoil && spoilRoutine == null)
            {
                spoilRoutine = StartCoroutine(Spoil());
            }
        }

        public void StopSpoil()
        {
            if (spoilRoutine != null)
            {
                StopCoroutine(spoilRoutine);
                // Because the timer resets here, spoiling restarts from zero after any cooking or
                // refrigeration pause.
                spoilTimer = 0f;
                spoilRoutine = null;
            }
        }

        [PunRPC]
        public void SetSpoiled()
        {
            OnStateChange(SPOILED);
            currentState = SPOILED;
            isSpoiled = true;
            StopSpoil();
        }

        IEnumerator Spoil()
        {
            spoilTimer = 0f;
            while (true)
            {
                // Once the current state's spoilTime has passed, only the owner broadcasts
                // SetSpoiled, and its StopSpoil ends this routine on each client.
                if (spoilTimer < cookStates[currentState].spoilTime)
                    spoilTimer += Time.deltaTime;
                else
                {
                    if (phoView.IsMine)
                    {
                        phoView.RPC("SetSpoiled", RpcTarget.All);
                    }
                }
                yield return null;
            }
        }

        public void SetRefridgerate(bool state)
        {
            refridgerated = state;
            if (refridgerated)
            {
                StopSpoil();
            }
            else
            {
                BeginSpoil();
            }
        }

        void OnSuccessfulCook()
        {
            if (onSuccessfulCook != null)
                onSuccessfulCook(lastCharacter);
        }

        protected virtual void OnBeginCook(int id)
        {
        }

        protected virtual void OnStopCook(int id)
        {

        }

        protected virtual void OnStateChange(int newState)
        {
            // SPOILED leaves the effect powers unchanged and only raises sickChance to 100.
            if (newState != SPOILED)
            {
                healthEffectPower = cookStates[newState].newHealthEffectPower;
                sicknessEffectPower = cookStates[newState].newSicknessEffectPower;
                energyEffectPower = cookStates[newState].newEnergyEffectPower;
                sickChance = cookStates[newState].newSickChance;
            }
            else
            {
                sickChance = 100f;
            }
        }

        protected virtual void DuringCook(float progress)
        {
        }

        [PunRPC]
        public override void Disable(bool disableImmediate = false)
        {
            if(cookRoutine != null)
            {
                StopCoroutine(cookRoutine);
            }

            if (spoilRoutine != null)
            {
                StopCoroutine(spoilRoutine);
            }

            base.Disable(disableImmediate);
        }

        public bool IsCooking()
        {
            return cookRoutine != null;
        }
    }
}
