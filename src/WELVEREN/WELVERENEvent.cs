/*
 * Runs a timed event tied to one Character. Start checks EventStartCondition, makes this the
 * character's current event, and runs an update coroutine on that character. Each frame, while
 * active, the coroutine calls OnEventUpdate and then checks the conditions. The owner of the
 * PhotonView decides cancel or complete and sends RPCs to all clients. Subclasses change behaviour
 * only through the virtual hooks and conditions.
 */
using System.Collections;
using UnityEngine;

namespace WELVEREN
{
    public class WELVERENEvent
    {
        private Character myCharacter;
        [HideInInspector] public bool eventActive = false;
        private bool eventPaused = false;

        public virtual void Start(Character character)
        {
            this.myCharacter = character;

            // On failure, curEvent and eventActive are left unchanged and only FailedToStart runs.
            if (EventStartCondition())
            {
                myCharacter.curEvent = this;
                eventActive = true;

                OnEventStart();
                // The coroutine runs on the character, so it stops if that MonoBehaviour is
                // disabled or destroyed.
                myCharacter.StartCoroutine(EventUpdateIEnumerator());
            }
            else
            {
                FailedToStart();
                return;
            }
        }
        public virtual IEnumerator EventUpdateIEnumerator()
        {
            while (eventActive)
            {
                yield return null;
                // Checked again after the yield, so an End during the previous frame stops updates
                // before another OnEventUpdate.
                if (eventActive)
                {
                    OnEventUpdate();
                    CheckEventConditions();
                }
            }
        }
        public virtual void CheckEventConditions()
        {
            // Only the owning client evaluates the conditions; every client then handles the RPC.
            if (myCharacter.phoView.IsMine)
            {
                // Cancel is checked first and wins when both conditions hold in the same frame.
                if (EventCancelCondition())
                {
                    myCharacter.phoView.RPC("CancelEvent", Photon.Pun.RpcTarget.All);
                }
                else if (EventCompleteCondition())
                {
                    myCharacter.phoView.RPC("CompleteEvent", Photon.Pun.RpcTarget.All);
                }
            }
        }

        public virtual void FailedToStart() { }
        public virtual void End()
        {
            eventActive = false;
            myCharacter.curEvent = null;
        }
        /// <summary>
        /// End runs before the hook, so OnEventCancel sees eventActive false and the character's
        /// curEvent null; Complete follows the same order.
        /// </summary>
        public virtual void Cancel()
        {
            End();
            OnEventCancel();
        }
        public virtual void Complete()
        {
            End();
            OnEventComplete();
        }

        public Character GetCharacter()
        {
            return this.myCharacter;
        }

        public virtual void OnEventStart() { }
        public virtual void OnEventUpdate() { }
        public virtual void OnEventCancel() { }
        public virtual void OnEventComplete() { }

        public virtual bool EventCancelCondition() { return false; }
        public virtual bool EventCompleteCondition() { return false; }
        public virtual bool EventStartCondition() { return true; }
    }
}
