/*
 * Drives a bot toward its chosen enemy and fires its held item's ActionDown once it is inside
 * attack distance. Starting needs a living target and a held item. After the action fires, the
 * event waits until the character has a current event, then treats that event clearing as the end.
 * Whichever way the event ends, SetNextState sends the bot back to Idle.
 */
using WELVEREN;
using UnityEngine;

namespace WELVEREN
{
    public class ActionDownOnEnemy : WYDAIEvent
    {
        Character targetEnemy = null;
        bool actionStarted = false;
        bool canBeCompleted = false;
        public override bool EventStartCondition()
        {
            // The target is chosen again on every start check, so a reused instance never keeps an
            // old enemy.
            targetEnemy = GetCharacter().myAI.NewTargetEnemy();
            if (targetEnemy == null) return false;
            if (targetEnemy.dead) return false;
            return GetCharacter().inventory.curItem != null;
        }

        public override void OnEventUpdate()
        {
            // Once the action has fired, steering stops. Each update then only watches for the
            // character's curEvent to appear, which arms the completion check.
            if(actionStarted)
            {
                if(GetCharacter().curEvent != null)
                {
                    canBeCompleted = true;
                }
                return;
            }
                

            // The destination is set again on every update, so the agent follows an enemy that
            // moves.
            GetCharacter().myAI.agent.SetDestination(targetEnemy.transform.position);
            if((Vector3.Distance(GetCharacter().transform.position, targetEnemy.transform.position) < GetCharacter().myAI.attackDistance))
            {
                GetCharacter().inventory.curItem.ActionDown();
                actionStarted = true;
                Debug.Log("Starting action!");
            }
            
        }

        public override bool EventCompleteCondition()
        {
            if (!canBeCompleted) return false;
            return GetCharacter().curEvent == null;
        }

        public override bool EventCancelCondition()
        {
            if(GetCharacter().inventory.curItem == null)return true;

            if (targetEnemy == null) return true;
            if (targetEnemy.dead) return true;
            // Once armed, this returns the same result as EventCompleteCondition.
            // WYDAIEvent.CheckEventConditions tests cancel first, so the cancel RPC is the one
            // sent.
            if (!canBeCompleted) return false;
            return GetCharacter().curEvent == null;
        }

        public override void OnEventStart()
        {
            // Both flags are reset here because one instance is created in HasItemStateLogic's
            // constructor and reused for every run.
            actionStarted = canBeCompleted = false;

        }
        protected override void SetNextState()
        {
            GetCharacter().myAI.SetBotState(AICharacter.BotState.Idle);
            base.SetNextState();
        }
    }
    
}
