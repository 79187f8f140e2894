/*
 * Attaches this object directly under the character's registered mouthPos with zero local offset
 * and rotation. It skips the bone lookup and registration done by the base class, so mouthPos must
 * already have been set.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ChildMeToMouthPos : ChildMeToBodyPart
    {
        public override void Child(IKController iKController, Animator anim)
        {
            myCharacter = iKController.myCharacter;

            if (myCharacter == null)
                return;

            transform.parent = myCharacter.bodyParts.mouthPos;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
    }
}
