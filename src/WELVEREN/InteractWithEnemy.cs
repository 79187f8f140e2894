/*
 * Bot event that approaches the chosen enemy and calls that enemy's InteractButtonDown once within
 * attack distance. Unlike ActionDownOnEnemy, starting needs the enemy to hold an item rather than
 * the bot itself, and dead enemies are not checked until cancel. Completion is armed at the same
 * moment as the interaction, so the event can end on the next check where the bot has no current
 * event. Either ending returns the bot to Idle.
 */
using WELVEREN;
using UnityEngine;

namespace WELVEREN
{
    public class InteractWithEnemy : WYDAIEvent
    {
        Character targetEnemy = null;
        bool actionStarted = false;
        bool canBeCompleted = false;
        public override bool EventStartCondition()
        {
            targetEnemy = GetCharacter().myAI.NewTargetEnemy();
            if (targetEnemy == null) return false;
            // This checks the enemy's inventory, not the bot's.
            return targetEnemy.inventory.curItem != null;
        }

        public override void OnEventUpdate()
        {
            if(actionStarted)
            {
                if(GetCharacter().curEvent != null)
                {
                    canBeCompleted = true;
                }
                return;
            }

            // The destination is refreshed on every update so the bot follows a moving enemy.
            GetCharacter().myAI.agent.SetDestination(targetEnemy.transform.position);
            if((Vector3.Distance(GetCharacter().transform.position, targetEnemy.transform.position) < GetCharacter().myAI.attackDistance))
            {
                // actionStarted is set here, so InteractButtonDown runs only once per event.
                targetEnemy.InteractButtonDown(GetCharacter());
                actionStarted = true;
                // Arming completion together with the interaction means it does not wait for
                // curEvent to appear first.
                canBeCompleted = true;
            }
            
        }

        public override bool EventCompleteCondition()
        {
            if (!canBeCompleted) return false;
            return GetCharacter().curEvent == null;
        }

        public override bool EventCancelCondition()
        {
            if (targetEnemy == null) return true;
            if (targetEnemy.dead) return true;
            // Once armed, this returns the same result as EventCompleteCondition, and WYDAIEvent
            // checks cancel first.
            if (!canBeCompleted) return false;
            return GetCharacter().curEvent == null;
        }

        public override void OnEventStart()
        {
            // Both flags are reset because DaddyIdleLogic reuses a single instance.
            actionStarted = canBeCompleted = false;

        }
        protected override void SetNextState()
        {
            GetCharacter().myAI.SetBotState(AICharacter.BotState.Idle);
            base.SetNextState();
        }
    }
}
