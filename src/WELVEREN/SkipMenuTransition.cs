/*
 * Animator state behaviour that, while RoomChange is not -1, sets the background animator's
 * SkipMenuTransition trigger on any update of its state in which the first party member presses
 * jump, submit or start, or a touch or left mouse click happens.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SkipMenuTransition : StateMachineBehaviour
    {
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (animator.GetInteger("RoomChange") != -1)
            {
                ///---This ensures that any button press skips the menu component of the elevator
                if (PartyManager.instance.PartyMembers[0].GetPlayer().GetButtonDown(StaticStrings.JUMP) ||
                    PartyManager.instance.PartyMembers[0].GetPlayer().GetButtonDown(StaticStrings.UISUBMIT) ||
                    PartyManager.instance.PartyMembers[0].GetPlayer().GetButtonDown(StaticStrings.UISTART) ||
                    Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                {
                    // Input.touchCount stays above zero as long as a finger is down, so unlike the
                    // button checks it can set the trigger on several frames in a row.
                    BackgroundAnimatorController.instance.SetTrigger("SkipMenuTransition");
                }
            }
        }
    }
}
