/*
 * Forwards animation events received on this object to the handlers subscribed to
 * animatorEventHandler. With none subscribed, the event is dropped.
 */
using UnityEngine;


namespace WELVEREN {
    public class AnimatorEventHandler : MonoBehaviour
    {
        public delegate void HandleAnimationEvent(AnimationEvent animationEvent);
        public HandleAnimationEvent animatorEventHandler;

        public void HandleAnimatorEvent(AnimationEvent animationEvent)
        {
            if (animatorEventHandler != null)
            {
                animatorEventHandler(animationEvent);
            }
        }
    }
}
