/*
 * Polls one party member's Rewired player each frame and copies its UI actions into public fields,
 * so menu code can read that member's input without querying Rewired itself. Button fields are
 * true only on the frame a press or release happened, and axes hold this frame's value. A
 * component whose Update runs before this one in a frame still sees the previous frame's values.
 */
using UnityEngine;
using Rewired;

namespace WELVEREN
{
    public class PartyMemberMenuControls : MonoBehaviour
    {
        /// <summary>
        /// Update reads its RewiredPlayer every frame, and that stays null until
        /// PartyMember.Initialize has been given a player, so initialization must come first.
        /// </summary>
        [SerializeField]
        private PartyMember partyMember;

        public float MoveHorizontal;
        public float MoveVertical;

        /// <summary>
        /// These must match the action names in the Rewired input setup for the reads in Update to
        /// see any input.
        /// </summary>
        const string s_UIMoveVertical = "UIVertical";
        const string s_UIMoveHorizontal = "UIHorizontal";
        const string s_UIScroll = "UIScroll";
        const string s_DpadDown = "UI_DPAD_DOWN";
        const string s_DpadUp = "UI_DPAD_UP";
        const string s_DpadRight = "UI_DPAD_RIGHT";
        const string s_DpadLeft = "UI_DPAD_LEFT";
        const string s_UISubmit = "UISubmit";
        const string s_UICancel = "UICancel";
        const string s_UILeft = "UILeft";
        const string s_UIRight = "UIRight";
        const string s_UIDown = "UIDown";
        const string s_UIUp = "UIUp";
        const string s_RB = "UIRB";
        const string s_LB = "UILB";
        const string s_UIX = "X";
        const string s_UIY = "Y";
        const string s_UIStart = "UIStart";
        const string s_UIView = "UIView";
        /// <summary>
        /// Set from GetButtonDown, so each is true only on the frame the button went down, not
        /// while it is held.
        /// </summary>
        public bool Left_down = false;
        public bool Right_down = false;
        public bool Up_down = false;
        public bool Down_down = false;
        public bool A_down = false;
        public bool B_down = false;
        public bool X_down = false;
        public bool Y_down = false;
        public bool Start_down = false;
        public bool View_down = false;
        public bool RB_down = false;
        public bool LB_down = false;
        public bool DPadUp_down = false;
        public bool DPadDown_down = false;
        public bool DPadRight_down = false;
        public bool DPadLeft_down = false;
        /// <summary>
        /// The only release flag; true just on the frame Submit is let go.
        /// </summary>
        public bool A_up = false;

        /// <summary>
        /// Read with GetAxisRaw, unlike the two move axes, which use GetAxis.
        /// </summary>
        public float Scroll;

        private void Update()
        {
            Scroll = partyMember.RewiredPlayer.GetAxisRaw(s_UIScroll);
            A_up = partyMember.RewiredPlayer.GetButtonUp(s_UISubmit);
            A_down = partyMember.RewiredPlayer.GetButtonDown(s_UISubmit);
            B_down = partyMember.RewiredPlayer.GetButtonDown(s_UICancel);
            X_down = partyMember.RewiredPlayer.GetButtonDown(s_UIX);
            Y_down = partyMember.RewiredPlayer.GetButtonDown(s_UIY);
            Start_down = partyMember.RewiredPlayer.GetButtonDown(s_UIStart);
            View_down = partyMember.RewiredPlayer.GetButtonDown(s_UIView);
            RB_down = partyMember.RewiredPlayer.GetButtonDown(s_RB);
            LB_down = partyMember.RewiredPlayer.GetButtonDown(s_LB);
            Left_down = partyMember.RewiredPlayer.GetButtonDown(s_UILeft);
            Right_down = partyMember.RewiredPlayer.GetButtonDown(s_UIRight);
            Up_down = partyMember.RewiredPlayer.GetButtonDown(s_UIUp);
            Down_down = partyMember.RewiredPlayer.GetButtonDown(s_UIDown);
            MoveHorizontal = partyMember.RewiredPlayer.GetAxis(s_UIMoveHorizontal);
            MoveVertical = partyMember.RewiredPlayer.GetAxis(s_UIMoveVertical);
            DPadDown_down = partyMember.RewiredPlayer.GetButtonDown(s_DpadDown);
            DPadUp_down = partyMember.RewiredPlayer.GetButtonDown(s_DpadUp);
            DPadRight_down = partyMember.RewiredPlayer.GetButtonDown(s_DpadRight);
            DPadLeft_down = partyMember.RewiredPlayer.GetButtonDown(s_DpadLeft);
        }
    }
}
