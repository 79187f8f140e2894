using UnityEngine;

namespace WELVEREN
{
    public class AnimationEventHandler : MonoBehaviour
    {
        public delegate void HandleAnimationEvent(AnimationEvent animationEvent);
        public HandleAnimationEvent animatorEventHandler;

        private WELVERENObject myWELVERENObject;

        /// <summary>
        /// Animation events are forwarded to the nearest WELVERENObject parent. If none exists, the
        /// handler stays empty and events are dropped.
        /// </summary>
        void Start()
        {
            myWELVERENObject = GetComponentInParent<WELVERENObject>();

            if (myWELVERENObject)
            {
                animatorEventHandler += myWELVERENObject.AnimationEvents;
            }
        }

        public void HandleAnimatorEvent(AnimationEvent animationEvent)
        {
            if (animatorEventHandler != null)
            {
                animatorEventHandler(animationEvent);
            }
        }

    }

}
