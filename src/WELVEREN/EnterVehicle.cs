/*
 * Bot event that walks to a vehicle and interacts with it. Starting needs a target vehicle with no
 * occupant. OnEventStart sends the agent to a point 0.5 units from the vehicle on the bot's side.
 * Once the agent stops, InteractButtonDown is called one time. The event completes when the
 * vehicle reports this bot as its character, and cancels when another character holds it. The
 * one-second delayTime makes WYDAIEvent wait before End. SetNextState then chooses InVehicle after
 * success, or Idle otherwise.
 */
using WELVEREN;
using UnityEngine;

namespace WELVEREN
{
    public class EnterVehicle : WYDAIEvent
    {
        Vehicle toEnter = null;
        bool successfulPickup = false;
        bool rpcEd = false;
        float animationTime = 1.0f;

        public override bool EventStartCondition()
        {
            if (delayTime == null)
            {
                // Created once and reused on later runs of the same instance.
                delayTime = new WaitForSeconds(animationTime);
            }
            if (toEnter == null && GetCharacter().GetCurrentRoom() == null)
            {
                Debug.Log("Failed not in room");
                return false;
            }
            if (toEnter == null) return false;
            // Reset on each start, so a reused instance can interact again.
            rpcEd = false;
            return toEnter.GetCharacter() == null;
        }

        public override void OnEventUpdate()
        {
            // Waiting for the agent to stop means the interaction happens at the spot chosen in
            // OnEventStart.
            if (!GetCharacter().myAI.agent.AgentIsMoving() && !rpcEd)
            {
                rpcEd = true;
                toEnter.InteractButtonDown(GetCharacter());
            }
        }

        public override bool EventCompleteCondition()
        {
            return toEnter.GetCharacter() == GetCharacter();
        }

        public override bool EventCancelCondition()
        {
            
            // No occupant yet means the interaction has not landed, so the event keeps waiting.
            if (toEnter.GetCharacter() == null) return false;
            return toEnter.GetCharacter() != GetCharacter();
        }

        public override void OnEventStart()
        {
            successfulPickup = false;
            Vector3 dirToMe = GetCharacter().transform.position - toEnter.transform.position;
		    // Example: the bot at (4,0,0) and the vehicle at the origin give dirToMe (4,0,0),
		    // which normalizes to (1,0,0), so the destination is (0.5,0,0).
		    GetCharacter().myAI.agent.SetDestination(dirToMe.normalized * 0.5f + toEnter.transform.position);
        }

        public override void OnEventComplete()
        {
            toEnter = null;
            successfulPickup = true;
        }

        public override void OnEventCancel()
        {
            toEnter = null;
        }

        protected override void SetNextState()
        {
            if (successfulPickup)
            {
                GetCharacter().myAI.SetBotState(AICharacter.BotState.InVehicle);
            }
            else
            {
                GetCharacter().myAI.SetBotState(AICharacter.BotState.Idle);
            }
            base.SetNextState();
        }

        public override void FailedToStart()
        {
            base.FailedToStart();
            // Clearing the target after base.FailedToStart means the next start check fails until
            // a target is set again.
            toEnter = null;
        }
    }
    
}
