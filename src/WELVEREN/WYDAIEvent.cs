/*
 * Base for bot events built on WELVERENEvent. Cancel and complete checks are sent as Photon RPCs
 * to every client, and cancel is tested before complete. Cancel and Complete clear eventActive and
 * run their hooks. The update coroutine waits out any delayTime after the base update and then
 * calls End, which runs SetNextState. Subclass overrides choose the next bot state and then call
 * the base, which clears the bot's event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace WELVEREN
{
    public class WYDAIEvent : WELVERENEvent
    {
        protected WaitForSeconds delayTime;

        public override IEnumerator EventUpdateIEnumerator()
        {
            yield return base.EventUpdateIEnumerator();

            if(delayTime != null)
            {
                Debug.Log("Applying delay");
                // Subclasses set this, for example to the one-second pickup time, so the next
                // state is chosen only after the wait.
                yield return delayTime;
            }

            End();
        }

        public override void CheckEventConditions()
        {
            if (EventCancelCondition())
            {
                // RpcTarget.All includes the sending client, so the cancel runs through the same
                // RPC path on every client.
                GetCharacter().phoView.RPC("CancelBotEvent", Photon.Pun.RpcTarget.All);
            }
            else if (EventCompleteCondition())
            {
                GetCharacter().phoView.RPC("CompleteBotEvent", Photon.Pun.RpcTarget.All);
            }
        }

        public override void End()
        {
            SetNextState();
        }

        public override void Cancel()
        {
            eventActive = false;
            OnEventCancel();
        }

        public override void Complete()
        {
            eventActive = false;
            OnEventComplete();
        }

        protected virtual void SetNextState()
        {
            GetCharacter().myAI.SetBotEventNull();
        }

        public override void FailedToStart()
        {
            End(); //This isn't a mistake, if the event fails we should still finish as the default state
            // This runs after End, so the bot ends in Idle whatever state SetNextState chose.
            GetCharacter().myAI.SetBotState(AICharacter.BotState.Idle);
        }
        
    }
}
