/*
 * Posts an AkSoundEngine event on this object each time it is enabled and another each time it is
 * disabled. An empty event name skips that post.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PostEventOnEnable : MonoBehaviour
    {
        public string postOnEnable = string.Empty;
        public string postOnDisable = string.Empty;

        private void OnEnable()
        {
            if (postOnEnable != string.Empty)
            {
                AkSoundEngine.PostEvent(postOnEnable, gameObject);
            }
        }

        private void OnDisable()
        {
            if (postOnDisable != string.Empty)
            {
                AkSoundEngine.PostEvent(postOnDisable, gameObject);
            }
        }
    }
}
