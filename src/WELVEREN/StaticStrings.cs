/*
 * Shared string constants for scene names, tags, input buttons and axes, animator parameters,
 * player stance values, sound events and UI input names, so other classes refer to them instead of
 * repeating literals. The fields are public static but not readonly, so code can reassign them at
 * runtime and every reader would see the new value. Each value has to match its name in the Unity
 * tag list, Input Manager, Animator or sound events.
 */
using UnityEngine;

namespace WELVEREN
{
    public class StaticStrings {

        //Scene Strings
        public static string MENU_SCENE_STRING = "Menu";

        //Tags
        public static string CHARACTERTAG = "Character";
        public static string STAIRTAG = "Stair";
        public static string OBJECTTAG = "Object";
        public static string UNTAGGED = "Untagged";
        public static string ITEMWHEELTAG = "ItemWheel";
        public static string DESTROYABLE_TAG = "Destroyable";

        //Input Strings
        //Buttons
        public static string INTERACT = "Interact";
    	public static string ACTION = "ObjectAction";
    	public static string LEFT = "Left";
    	public static string RIGHT = "Right";
    	public static string UP = "Up";
    	public static string DOWN = "Down";
    	public static string RUN = "Run";
    	public static string JUMP = "Jump";
    	public static string TAB = "TAB";
    	public static string CAMERTOGGLE = "CameraToggle";
    	public static string CROUCH = "Crouch";
    	public static string THROW = "Throw";
    	public static string DROP = "Drop";
        public static string DANCE = "Dance";

        //Axis
        public static string MOVEHORIZONTAL = "Move Horizontal";
        public static string MOVEVERTICAL = "Move Vertical";
        public static string LOOKHORIZONTAL = "Look Horizontal";
        public static string LOOKVERTICAL = "Look Vertical";
        public static string ITEMWHEEL = "Item Wheel";

        //Animator Properties
        public static string WALKING = "Walking";
        public static string STRAFE = "Strafe";
        public static string LANDED = "Landed";
        public static string FALLING = "Falling";

        //Player State
        public static string STANCE = "Stance";
        public static string STAND = "Stand";
        public static string PRONE = "Prone";
        public static string FEEDBABY = "FeedBaby";
        public static string CHANGINGSTANCE = "ChangingStance";

    	//Sounds
    	public static string mainMenuMusic_Start = "Main_Menu_Music_MainTheme";
    	public static string mainMenuMusic_Stop = "Main_Menu_Music_MainThemeFadeOut";

        //UI Names
        public static string UICANCEL = "UICancel";
        public static string UISUBMIT = "UISubmit";
        public static string UILEFT = "UILeft";
        public static string UIRIGHT = "UIRight";
        public static string UIUp = "UIUp";
        public static string UIDown = "UIDown";
        public static string UIX = "X";
        public static string UIY = "Y";
        public static string UIVIEW = "View";
        public static string UISTART = "UIStart";
        public static string UIRB = "UIRB";
        public static string UILB = "UILB";
        public static string UI_DPAD_RIGHT = "UI_DPAD_RIGHT";
        public static string UI_DPAD_LEFT = "UI_DPAD_LEFT";
        public static string UI_DPAD_DOWN = "UI_DPAD_DOWN";
        public static string UI_DPAD_UP = "UI_DPAD_UP";
        public static string UIRT = "UIRT";
        public static string UILT = "UILT";
        public static string XBOX_JOIN = "JOIN";
        /// <summary>
        /// NUMBERS[i] gives the digit string for i from 0 to 9, so no new string is built when a
        /// single digit is shown. Any index from 10 upward is out of range.
        /// </summary>
        public static string[] NUMBERS = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
        public static string OP_ = "OP_";
        public static string SPACE = " ";
        public static string COLON = ":";
        public static string SLASH = "/";
        /// <summary>
        /// "F0" is the .NET numeric format for no decimal places; for example, 3.7f.ToString("F0")
        /// gives "4".
        /// </summary>
        public static string F0 = "F0";

        public static string EXIT = "Exit";
        public static string USEITEM = "Use Item";
        public static string PEEK = "Peek";
        public static string CLOSE = "Close";
        public static string EQUIP = "Equip";
        public static string MOVEUSE = "Move/Use";

        //Control Prompts
        public static string NOCONTROL = "NOCONTROL";

        //UI
        public static string REMOVE = "Remove";
        public static string CHAT = "ChatButton";

    }
}
