/*
 * Adds a baby-specific state to the base crowd control. The character counts as crowd-controlled
 * when the base reports it or when that state is anything but None. The third-person camera point
 * is pickerUpper's ragdoll head.
 */
using UnityEngine;

namespace WELVEREN
{
    public class BabyCrowdControl : CrowdControl
    {
        public enum BabyCCState
        {
            None,
            PickedUp,
            Custom,
        }

        [SerializeField]
        [Homebrew.Foldout("Baby (debug)", false)]
        BabyCCState babyCCState = BabyCCState.None;

        Character pickerUpper;

        public override bool IsCCed()
        {
            return base.IsCCed() || babyCCState != BabyCCState.None;
        }

        protected virtual void SetBabyCCState(BabyCCState targetState)
        {
            babyCCState = targetState;
        }

        public BabyCCState GetBabyCCState()
        {
            return babyCCState;
        }

        public override Transform GetThirdPersonCamPoint()
        {
            return pickerUpper.bodyParts.ragdollHead.transform;
        }
    }
}
