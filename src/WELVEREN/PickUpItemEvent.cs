/*
 * Bot event that walks to an item given through SetItem and interacts with it to pick it up.
 * Starting needs an item that no character holds. The agent heads for a point 0.5 units from the
 * item on the bot's side. When it stops, InteractButtonDown is called one time. The event
 * completes when the item reports this bot as its holder, and cancels when another character takes
 * it. After the one-second delay, success moves the bot to HasItem and anything else to Idle. The
 * target is cleared on completion, cancel and failed start, so SetItem is needed before each run.
 */
using WELVEREN;
using UnityEngine;

namespace WELVEREN
{
    public class PickUpItemEvent : WYDAIEvent
    {
        Item toInteract = null;
        bool successfulPickup = false;
        bool rpcEd = false;
        float animationTime = 1.0f;


        /// <summary>
        /// Must be called before the event is started. Otherwise EventStartCondition returns false.
        /// </summary>
        public void SetItem(Item toInteract)
        {
            this.toInteract = toInteract;
        }

        public override bool EventStartCondition()
        {
            if(delayTime == null)
            {
                // Created once and reused as the wait that WYDAIEvent applies before End.
                delayTime = new WaitForSeconds(animationTime);
            }
            // With no item, the start fails either way. Only the case with no current room writes
            // a log line.
            if(toInteract == null && GetCharacter().GetCurrentRoom() == null)
            {
                Debug.Log("Failed not in room");
                return false;
            }
            if (toInteract == null) return false;
            // Reset on each start, so a reused instance can interact again.
            rpcEd = false;
            return toInteract.GetCharacter() == null;
        }

        public override void OnEventUpdate()
        {
            // The interaction is delayed until the agent has stopped at the approach point.
            if (!GetCharacter().myAI.agent.AgentIsMoving() && !rpcEd)
            {
                rpcEd = true;
                toInteract.InteractButtonDown(GetCharacter());
            }
        }

        public override bool EventCompleteCondition()
        {
            return toInteract.GetCharacter() == GetCharacter();
        }

        public override bool EventCancelCondition()
        {
            
            // While nobody holds the item, the event keeps waiting instead of cancelling.
            if (toInteract.GetCharacter() == null) return false;
            return toInteract.GetCharacter() != GetCharacter();
        }

        public override void OnEventStart()
        {
            successfulPickup = false;
            Vector3 dirToMe = GetCharacter().transform.position - toInteract.transform.position;
		    // Example: the bot at (0,0,3) and the item at (1,0,0) give dirToMe (-1,0,3), which
		    // normalizes to about (-0.32,0,0.95), so the destination is about (0.84,0,0.47).
		    GetCharacter().myAI.agent.SetDestination(dirToMe.normalized * 0.5f + toInteract.transform.position);
        }

        public override void OnEventComplete()
        {
            toInteract = null;
            successfulPickup = true;
        }

        public override void OnEventCancel()
        {
            toInteract = null;
        }

        protected override void SetNextState()
        {
            if (successfulPickup)
            {
                // The bot moves to the has-item state, whose logic decides what to do with the
                // item.
                GetCharacter().myAI.SetBotState(AICharacter.BotState.HasItem);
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
            toInteract = null;
        }
    }
    
}
