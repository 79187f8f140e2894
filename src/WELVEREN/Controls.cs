/*
 * Turns a Rewired player's input into public fields that other character code reads each frame.
 * Update polls buttons every frame, then reads axes in a way chosen by the type of the last active
 * controller. When the component is inactive, the user is typing or the character is paused, it
 * clears everything instead. Block flags run after polling, so they override the raw input. The
 * previous move axes are saved before each poll, and ActionCancel compares the new values against
 * them. SetCharacter must be called first; until then Update returns at once and the fields are
 * not touched.
 */
using System;
using UnityEngine;
using Rewired;

namespace WELVEREN
{
    [Serializable]
    public class Controls : CharacterSubClass
    {
        public float moveVertical = 0f;
        public float moveHorizontal = 0f;
        public float lookVertical = 0f;
        public float lookHorizontal = 0f;

        /// <summary>
        /// Null when built from a bare Player; every invertY lookup then falls back to false, so
        /// look is never inverted.
        /// </summary>
        PartyMember partyMember = null;
        public Player player = null;

        public bool runButton = false;
        public bool runButtonDown = false;

        public bool interactDown = false;
        public bool interactUp = false;
        public bool interactHeld = false;

        public bool actionUp = false;
        public bool actionHeld = false;
        public bool actionDown = false;

        public bool Tab_Down = false;

        public bool jumpButtonDown = false;
        public bool jumpButton = false;

        public bool changeStance = false;
        public bool toggleCameraView = false;

        public bool nextWatchScreen = false;
        public bool prevWatchScreen = false;

        public bool danceHeld = false;
        public bool danceDown = false;
        public bool danceUp = false;

        public bool throwButtonDown = false;
        public bool throwButtonHeld = false;
        public bool throwButtonUp = false;

        public bool chatButtonDown = false;
        public bool chatButton = false;
        private string CHAT_BUTTON = "ChatButton";

        public bool dropDown = false;
        public bool dropHeld = false;
        public bool dropUp = false;

        public bool crouchHeld = false;

        public bool pause = false;

        /// <summary>
        /// Rewired action names for the D-pad. They are static, so they are shared by every
        /// Controls instance.
        /// </summary>
        public static string stringDpadUP = "DpadUP";
        public static string stringDpadRIGHT = "DpadRIGHT";
        public static string stringDpadDOWN = "DpadDOWN";
        public static string stringDpadLEFT = "DpadLEFT";

        public static string Pause_string = "Pause";

        public bool DpadUP = false;
        public bool DpadRIGHT = false;
        public bool DpadDOWN = false;
        public bool DpadLEFT = false;

        public bool leftDown = false;
        public bool rightDown = false;
        public bool downDown = false;
        public bool upDown = false;

        public bool scrollUp = false;
        public bool scrollDown = false;
        public float scroll = 0f;

        Character character;

        [SerializeField]
        Vector2 lookDirection = Vector2.zero;
        /// <summary>
        /// Writes the current look axes into the cached vector before returning it. Vector2 is a
        /// struct, so callers get a copy and cannot change the axes through it.
        /// </summary>
        public Vector2 LookDirection
        {
            get
            {
                lookDirection.x = lookHorizontal;
                lookDirection.y = lookVertical;
                return lookDirection;
            }
        }

        /// <summary>
        /// Checked only by BlockControls, which runs only on frames where Update actually polls.
        /// Each flag zeroes just the inputs listed for it there.
        /// </summary>
        public bool blockLook = false;
        public bool blockJump = false;
        public bool blockRun = false;
        public bool blockAction = false;
        public bool blockDrop = false;
        public bool blockThrow = false;

        /// <summary>
        /// Overwritten by each GetControlButtonName call; nothing else reads it.
        /// </summary>
        ControllerMap currentMap;

        string category = "Default";
        string layout = "Default";

        /// <summary>
        /// Move axes from the previous poll, set before the new values are read and used only by
        /// ActionCancel.
        /// </summary>
        float prevHorizontal = 0f;
        float prevVertical = 0f;

        /// <summary>
        /// Takes the Rewired player from the party member and starts active, so Update can poll as
        /// soon as a character is set.
        /// </summary>
        public Controls(PartyMember partyMember)
        {
            player = partyMember.GetPlayer();
            this.partyMember = partyMember;

            Activate();
        }

        public void SetCharacter(Character c)
        {
            character = c;
        }

        public Controls(Rewired.Player player)
        {
            this.player = player;
            partyMember = null;

            Activate();
        }

        public enum Type
        {
            Keyboard,
            Joystick,
            Smart,
            NONE,
            MOBILE
        }

        /// <summary>
        /// Each access asks Rewired again for the last active controller. Null when there is no
        /// player or no controller has been active yet.
        /// </summary>
        public Controller controller
        {
            get
            {
                if (player == null)
                    return null;

                Controller c = player.controllers.GetLastActiveController();
                if (c != null)
                    return c;
                return null;
            }
        }

        /// <summary>
        /// isTyping suppresses gameplay input but still lets Tab and the chat button through. If
        /// the character is null or its owner has quit, the method returns early and every field
        /// keeps its last value.
        /// </summary>
        public void Update(bool isTyping)
        {
            if (character == null)
                return;

            if (character.OwnerHasQuit())
                return;

            if (active && !isTyping && !character.IsPaused())
            {
                // Saved before any axis is overwritten, so ActionCancel sees exactly one frame of
                // change.
                prevHorizontal = moveHorizontal;
                prevVertical = moveVertical;

                runButton = player.GetButton(StaticStrings.RUN);
                runButtonDown = player.GetButtonDown(StaticStrings.RUN);

                interactDown = player.GetButtonDown(StaticStrings.INTERACT);
                interactUp = player.GetButtonUp(StaticStrings.INTERACT);
                interactHeld = player.GetButton(StaticStrings.INTERACT);

                actionUp = player.GetButtonUp(StaticStrings.ACTION);
                actionHeld = player.GetButton(StaticStrings.ACTION);
                actionDown = player.GetButtonDown(StaticStrings.ACTION);

                jumpButtonDown = player.GetButtonDown(StaticStrings.JUMP);

                jumpButton = player.GetButton(StaticStrings.JUMP);

                toggleCameraView = player.GetButtonDown(StaticStrings.CAMERTOGGLE);

                // changeStance and crouchHeld both reflect the crouch button being held.
                changeStance = player.GetButton(StaticStrings.CROUCH);
                crouchHeld = player.GetButton(StaticStrings.CROUCH);

                throwButtonDown = player.GetButtonDown(StaticStrings.THROW);
                throwButtonHeld = player.GetButton(StaticStrings.THROW);
                throwButtonUp = player.GetButtonUp(StaticStrings.THROW);

                dropDown = player.GetButtonDown(StaticStrings.DROP);
                dropHeld = player.GetButton(StaticStrings.DROP);
                dropUp = player.GetButtonUp(StaticStrings.DROP);

                danceHeld = player.GetButton(StaticStrings.DANCE);
                danceDown = player.GetButtonDown(StaticStrings.DANCE);
                danceUp = player.GetButtonUp(StaticStrings.DANCE);

                leftDown = player.GetButtonDown(StaticStrings.LEFT);
                rightDown = player.GetButtonDown(StaticStrings.RIGHT);
                downDown = player.GetButtonDown(StaticStrings.DOWN);
                upDown = player.GetButtonDown(StaticStrings.UP);

                DpadUP = player.GetButtonDown(stringDpadUP);
                DpadRIGHT = player.GetButtonDown(stringDpadRIGHT);

                DpadDOWN = player.GetButtonDown(stringDpadDOWN);
                DpadLEFT = player.GetButtonDown(stringDpadLEFT);

                chatButtonDown = player.GetButtonDown(CHAT_BUTTON);

                bool invertLook = false;
                // With no active controller the switch is skipped, so the axis fields keep their
                // previous values while the buttons above are still refreshed.
                if (controller != null)
                    switch (controller.type)
                    {
                        // Keyboard uses raw axes with no smoothing, and the invert setting comes
                        // from the keyboard settings.
                        case ControllerType.Keyboard:

                            invertLook = partyMember != null ? partyMember.GameSaveData.keyboardControls.invertY : false;

                            moveHorizontal = player.GetAxisRaw(StaticStrings.MOVEHORIZONTAL);
                            moveVertical = player.GetAxisRaw(StaticStrings.MOVEVERTICAL);

                            lookHorizontal = player.GetAxisRaw(StaticStrings.LOOKHORIZONTAL);
                            lookVertical = player.GetAxisRaw(StaticStrings.LOOKVERTICAL) * (invertLook ? -1 : 1);
                            break;
                        // Joystick uses the smoothed GetAxis values, and the invert setting comes
                        // from the gamepad settings.
                        case ControllerType.Joystick:

                            invertLook = partyMember != null ? partyMember.GameSaveData.gamepadControls.invertY : false;

                            lookHorizontal = player.GetAxis(StaticStrings.LOOKHORIZONTAL);
                            lookVertical = player.GetAxis(StaticStrings.LOOKVERTICAL) * (invertLook ? -1 : 1);

                            moveHorizontal = player.GetAxis(StaticStrings.MOVEHORIZONTAL);
                            moveVertical = player.GetAxis(StaticStrings.MOVEVERTICAL);
                            break;

                        // Mouse reads the same axes and keyboard invert setting as Keyboard.
                        // scroll is updated only here, so other controller types leave it at its
                        // last value.
                        case ControllerType.Mouse:

                            invertLook = partyMember != null ? partyMember.GameSaveData.keyboardControls.invertY : false;

                            moveHorizontal = player.GetAxisRaw(StaticStrings.MOVEHORIZONTAL);
                            moveVertical = player.GetAxisRaw(StaticStrings.MOVEVERTICAL);

                            lookHorizontal = player.GetAxisRaw(StaticStrings.LOOKHORIZONTAL);
                            lookVertical = player.GetAxisRaw(StaticStrings.LOOKVERTICAL) * (invertLook ? -1 : 1);

                            scroll = player.GetAxisRaw("Scroll");

                            break;

                        // Custom input (reported as MOBILE by GetControlType) has no invert. Look
                        // moves toward the target by deltaTime*15 of the gap each frame. At 60 fps
                        // t is 0.25, so going from 0 toward 1 gives 0.25, then 0.4375. Mathf.Lerp
                        // clamps t at 1, so at 15 fps or below the target is reached at once.
                        case ControllerType.Custom:
                            moveHorizontal = player.GetAxis(StaticStrings.MOVEHORIZONTAL);
                            moveVertical = player.GetAxis(StaticStrings.MOVEVERTICAL);

                            lookHorizontal = Mathf.Lerp(lookHorizontal, player.GetAxis(StaticStrings.LOOKHORIZONTAL), Time.deltaTime * 15);
                            lookVertical = Mathf.Lerp(lookVertical, player.GetAxis(StaticStrings.LOOKVERTICAL), Time.deltaTime * 15);
                            break;
                    }
                // Must run after every read above; if it ran earlier, the poll would put back the
                // inputs it had just zeroed.
                BlockControls();
            }
            else
            {
                ResetAll();
            }

            // Read after the if/else, so it is not cleared by ResetAll and Tab still works while
            // the user is typing, paused or inactive.
            Tab_Down = player.GetButtonDown(StaticStrings.TAB);

            if (isTyping)
            {
                // While typing, the chat button is read here because the polling branch was
                // skipped and ResetAll does not touch it.
                chatButtonDown = player.GetButtonDown(CHAT_BUTTON);
            }
        }

        void BlockControls()
        {
            if (blockLook)
                lookHorizontal = lookVertical = 0f;

            if (blockJump)
                jumpButton = jumpButtonDown = false;

            if (blockRun)
                runButton = false;

            if (blockAction)
                actionDown = actionHeld = actionUp = false;

            if (blockDrop)
                dropDown = dropHeld = dropUp = false;

            if (blockThrow)
                throwButtonDown = throwButtonHeld = throwButtonUp = false;

        }

        /// <summary>
        /// Mouse and keyboard are both reported as Keyboard, and Custom as MOBILE. Any other
        /// controller type falls through to Keyboard. This method never returns Smart.
        /// </summary>
        public Type GetControlType()
        {
            if (controller == null)
                return Type.NONE;

            if (controller.type == ControllerType.Mouse || controller.type == ControllerType.Keyboard)
                return Type.Keyboard;
            if (controller.type == ControllerType.Joystick)
                return Type.Joystick;
            if (controller.type == ControllerType.Custom)
                return Type.MOBILE;

            return Type.Keyboard;
        }

        /// <summary>
        /// Reads the pause press for this frame and stores it in pause. The press is ignored while
        /// the mobile controls are in edit mode. On a real pause it clears all inputs, so nothing
        /// stays held behind the pause. Returns false when there is no player.
        /// </summary>
        public bool Pause()
        {
            if (player == null)
                return false;

            pause = player.GetButtonDown(Pause_string);

            if (pause && MobileControls.instance && MobileControls.instance.State == MobileControls.EditState.EditMode)
                pause = false;

            if (pause)
                ResetAll();

            return pause;
        }

        /// <summary>
        /// Zeroes every input except pause, the chat fields and the block flags, which keep their
        /// values.
        /// </summary>
        public void ResetAll()
        {
            runButton = false;
            runButtonDown = false;
            interactDown = false;
            interactUp = false;
            interactHeld = false;

            actionUp = false;
            actionHeld = false;
            actionDown = false;

            jumpButtonDown = false;
            jumpButton = false;

            Tab_Down = false;
            toggleCameraView = false;
            changeStance = false;
            crouchHeld = false;

            nextWatchScreen = false;
            prevWatchScreen = false;

            throwButtonDown = false;
            throwButtonHeld = false;
            throwButtonUp = false;

            dropDown = false;
            dropHeld = false;
            dropUp = false;

            danceHeld = false;
            danceDown = false;
            danceUp = false;

            leftDown = rightDown = downDown = upDown = false;
            DpadUP = DpadRIGHT = DpadDOWN = DpadLEFT = false;

            moveHorizontal = 0f;
            moveVertical = 0f;

            lookHorizontal = 0f;
            lookVertical = 0f;

            scrollUp = false;
            scrollDown = false;
            scroll = 0f;
        }

        /// <summary>
        /// Clears the inputs as well as the flag, so held buttons or axes do not carry over while
        /// inactive.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            ResetAll();
        }

        /// <summary>
        /// Searches the current controller's map for the Default category and layout, and returns
        /// the name of the element bound to the action whose descriptive name matches. If nothing
        /// matches, a keyboard falls back to the mouse map and a mouse to the keyboard map, because
        /// both act as one scheme. Returns an empty string when there is no controller, the first
        /// map is missing, or no binding matches.
        /// </summary>
        public string GetControlButtonName(string action)
        {
            if (controller == null)
                return string.Empty;

            currentMap = player.controllers.maps.GetMap(controller.type, controller.id, category, layout);
            if (currentMap == null)
            {
                Debug.LogError("Controller map is null for type " + controller.type);
                return string.Empty;
            }

            for (int i = 0; i < currentMap.AllMaps.Count; i++)
            {
                if (currentMap.AllMaps[i].actionDescriptiveName == action)
                {
                    return currentMap.AllMaps[i].elementIdentifierName;
                }
            }

            Controller c = null;
            if (controller.type == ControllerType.Keyboard)
                c = player.controllers.Mouse;
            else if (controller.type == ControllerType.Mouse)
                c = player.controllers.Keyboard;

            if (c != null)
            {
                currentMap = player.controllers.maps.GetMap(c.type, c.id, category, layout);
                for (int i = 0; i < currentMap.AllMaps.Count; i++)
                {
                    if (currentMap.AllMaps[i].actionDescriptiveName == action)
                    {
                        return currentMap.AllMaps[i].elementIdentifierName;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Puts the 2D input on the XZ plane. For example, horizontal 0.5 and vertical 1 give (0.5,
        /// 0, 1).
        /// </summary>
        public Vector3 GetMoveDir()
        {
            return new Vector3(moveHorizontal, 0, moveVertical);
        }

        /// <summary>
        /// Returns true when throw or drop is pressed, or when an axis changes direction or its
        /// magnitude grows since the last poll. Mathf.Sign(0) is 1, so starting from rest, any push
        /// cancels: prev 0 to 0.3 grows, and prev 0 to -0.3 flips sign. Letting go does not cancel:
        /// prev 0.5 to 0 fails every check.
        /// </summary>
        public bool ActionCancel()
        {
            bool cancelVertical = false;
            bool cancelHorizontal = false;

            if (moveVertical != 0f && Mathf.Sign(moveVertical) != Mathf.Sign(prevVertical))
                cancelVertical = true; //we switched directions
            else if (Mathf.Sign(prevVertical) == 1f && moveVertical > prevVertical) //cancel if we are moving faster than before
                cancelVertical = true; //we kept going up, we are moving faster
            else if (Mathf.Sign(prevVertical) == -1f && moveVertical < prevVertical) //cancel if we are moving faster than before
                cancelVertical = true; //we keep going down, we are moving faster


            if (moveHorizontal != 0f && Mathf.Sign(moveHorizontal) != Mathf.Sign(prevHorizontal))
                cancelHorizontal = true; //we switched directions
            else if (Mathf.Sign(prevHorizontal) == 1f && moveHorizontal > prevHorizontal) //cancel if we are moving faster than before
                cancelHorizontal = true; //we kept going up, we are moving faster
            else if (Mathf.Sign(prevHorizontal) == -1f && moveHorizontal < prevHorizontal) //cancel if we are moving faster than before
                cancelHorizontal = true; //we keep going down, we are moving faster

            return throwButtonDown || dropDown || cancelVertical || cancelHorizontal;
        }

        /// <summary>
        /// Lets a consumer mark the drop press as handled until the next Update reads it again.
        /// </summary>
        public void ResetDropButtonDown()
        {
            dropDown = false;
        }
    }
}
