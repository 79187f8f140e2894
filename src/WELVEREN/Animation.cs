/*
 * Base for scripted character animations. PreAnimation takes the character away from its AI,
 * physics and transform sync, and PostAnimation gives them back and recentres the IK controller.
 * PlayAnimation is the overridable body, and by default it only waits one frame.
 * QuickPlayAnimation runs the three steps in order as a coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class Animation : MonoBehaviour
    {
        public virtual void PreAnimation(Character c)
        {
            if(c.IsBot())
            {
                c.myAI.Deactivate();
            }
            c.SetKinematic(true);
            c.SetTransformSyncState(false);
        }

        public virtual void PostAnimation(Character c)
        {
            if(c.IsBot())
            {
                c.myAI.Activate();
            }
            
            c.SetKinematic(false);
            c.SetTransformSyncState(true);
            // The IK controller goes back to a zero local position and identity rotation, so
            // offsets left by the animation do not carry over.
            ResetIKController(c);
        }

        protected virtual void ResetIKController(Character c)
        {
            c.iKController.transform.localPosition = Vector3.zero;
            c.iKController.transform.localRotation = Quaternion.identity;
        }

        public virtual IEnumerator PlayAnimation(Character c)
        {
            yield return null;
        }

        public void QuickPlayAnimation(Character c)
        {
            StartCoroutine(QuickPlay(c));
        }

        IEnumerator QuickPlay(Character c)
        {
            PreAnimation(c);
            // Yielding the nested IEnumerator makes the coroutine wait for the whole override to
            // finish before PostAnimation restores the character.
            yield return PlayAnimation(c);
            PostAnimation(c);
        }
    }
   
}
