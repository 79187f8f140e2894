/*
 * Adds claw animation and sounds to the base grab and release. Hold closes the claw and plays a
 * grab sound when something is under control. Return plays a let-go sound before the base release
 * and then opens the claw.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class BabyRestrainy : ItemGrabber, WELVERENItemController
    {
        [Foldout("Claw Properties")]
        public Animator clawAnim;
        private string closeString = "Close";

        private string babyGrabbed_sound = "Baby_Grabbed";
        private string restrainyGrab_sound = "Restrainy_Grab";
        private string restrainyLetGo_sound = "Restrainy_Letgo";
        private string itemGrab_sound = "Restrainy_Item";

        protected override void SetItemUnderControl(Item toControl)
        {
            base.SetItemUnderControl(toControl);
        }

        protected override void Hold()
        {
            base.Hold();

            if(UnderControl != null)
            {
                PlaySound(restrainyGrab_sound, false);
            }

            clawAnim.SetBool(closeString, true);
        }

        protected override void Return()
        {
            // UnderControl is checked before base.Return runs.
            if (UnderControl != null)
            {
                PlaySound(restrainyLetGo_sound, false);
            }

            base.Return();
            clawAnim.SetBool(closeString, false);
        }
    }
}
