/*
 * Bot event that presses the held item's action and waits for the character event it triggers to
 * finish. It can start only with an item in hand. OnEventStart fires ActionDown, and OnEventUpdate
 * latches canBeComplete once the character has a curEvent. Completion waits until that curEvent
 * clears again. SetNextState returns the bot to Idle before the base step runs.
 */
namespace WELVEREN
{
    using UnityEngine;
    using UnityEngine.AI;
    using WELVEREN.Items;

    public class ActionDownEvent : WYDAIEvent
    {
        /// <summary>
        /// Reset on start; without this latch, a curEvent that is still null before the action
        /// takes hold would satisfy the complete check at once.
        /// </summary>
        private bool canBeComplete;

        public override bool EventStartCondition()
        {
            return GetCharacter().inventory.curItem != null;
        }

        public override void OnEventUpdate()
        {
            if (GetCharacter().curEvent != null)
            {
                this.canBeComplete = true;
            }
        }

        public override bool EventCancelCondition()
        {
            // A cleared curItem cancels at once, whether or not the latch is set.
            if (GetCharacter().inventory.curItem == null)
            {
                return true;
            }
            if (!this.canBeComplete)
            {
                return false;
            }
            return GetCharacter().curEvent == null;
        }

        public override bool EventCompleteCondition()
        {
            if (!this.canBeComplete)
            {
                return false;
            }
            return this.GetCharacter().curEvent == null;
        }

        public override void OnEventStart()
        {
            this.canBeComplete = false;
            GetCharacter().inventory.curItem.ActionDown();
        }

        protected override void SetNextState()
        {
            this.GetCharacter().myAI.SetBotState(AICharacter.BotState.Idle);
            base.SetNextState();
        }
    }
}
