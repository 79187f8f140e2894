/*
 * Holds one entering item or character at a time: it marks it undetectable and snaps it to the
 * zone's position every LateUpdate until it leaves or the zone is disabled. Entering characters
 * are also ragdolled for 3, and leaving releases the held object only if it is the one being
 * grabbed.
 */
using UnityEngine;

namespace WELVEREN
{
    public class GrabZone : EffectZone
    {

        [SerializeField] [HeaderAttribute("Debug")] WELVERENObject grabbing;

        public WELVERENObject Grabbed { get { return grabbing; } }

        /// <summary>
        /// Runs after every Update, so the snap overrides movement applied earlier in the frame.
        /// </summary>
        private void LateUpdate()
        {
            if (grabbing)
            {
                grabbing.transform.position = transform.position;
            }
        }

        protected override void OnItemEntered(Item entered)
        {
            base.OnItemEntered(entered);

            GrabItem(entered);
        }

        protected override void OnCharacterEntered(Character entered)
        {
            base.OnCharacterEntered(entered);

            // A Character is passed as an Item, so characters and items compete for the same
            // single grab slot.
            GrabItem(entered);
            
            entered.ragdoll.Play(3, false);
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);

            DropItem(exited);
        }

        protected override void OnItemExited(Item exited)
        {
            base.OnItemExited(exited);

            DropItem(exited);
        }

        void GrabItem(Item entered)
        {
            // The first entry keeps the grab; later entries are still tracked by the base class
            // but not held.
            if (grabbing != null) { return; }
            grabbing = entered;

            entered.SetStateUndetectable();
        }

        void DropItem(Item exited)
        {
            // Only the grabbed object is made detectable again; other leaving entries change
            // nothing here.
            if (exited == grabbing)
            {
                exited.SetStateDetectable();

                grabbing = null;
            }
        }
    }
}
