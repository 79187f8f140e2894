/*
 * Shows one prompt button either as a keyboard graphic or as a gamepad icon, and switches as the
 * player changes input device. On each enable and each frame, ShowUI works out the device family
 * from PartyManager and the last Rewired controller. Only when that family differs from the stored
 * currentDisplay does it call one of the Show methods. ShowXbox and ShowPlaystation take the icon
 * and glow for toDisplay from the shared MenuControlIcons_Data and pass them to the Controller_UI,
 * then hide the keyboard object and show the controller one; ShowKeyboard does the reverse.
 */
using Homebrew;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class DynamicButtonUI : MonoBehaviour
    {
        /// <summary>
        /// The input this widget stands for; the Show methods map each value to the same-named
        /// entry in an icon set.
        /// </summary>
        public enum ButtonType
        {
            A,
            B,
            X,
            Y,
            Start,
            LB,
            RB,
            LT,
            RT,
            View,
            DPadUp,
            DPadRight,
            DPadLeft,
            DPadDown,
        }

        /// <summary>
        /// None is the starting value, so the first ShowUI after load always applies a layout.
        /// </summary>
        public enum TypeDisplayed
        {
            None,
            Keyboard,
            Xbox,
            Playstation,
        }

        [SerializeField] ButtonType toDisplay;

        /// <summary>
        /// Serialized so it keeps its value across enables; ShowUI compares against it and skips
        /// re-setting icons when the device family has not changed.
        /// </summary>
        [SerializeField] TypeDisplayed currentDisplay;

        [SerializeField] GameObject keyboard;
        [SerializeField] Controller_UI controller;

        public ButtonType Type => toDisplay;

        /// <summary>
        /// Refreshing on enable puts the right icon on the first visible frame instead of waiting
        /// for Update.
        /// </summary>
        void OnEnable()
        {
            ShowUI();
        }

        /// <summary>
        /// In the editor, ShowXbox fills the Xbox icon and hides the keyboard, and then the
        /// keyboard object is switched back on, so both graphics are visible while editing.
        /// </summary>
        private void OnValidate()
        {
            ShowXbox();

            if (keyboard != null)
            {
                keyboard.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Polling each frame catches a switch between keyboard and gamepad in the middle of a
        /// menu; ShowUI only touches the UI when the family actually changes.
        /// </summary>
        void Update()
        {
            ShowUI();
        }

        void ShowUI()
        {
            // Every branch below overwrites this, so this method never stores None.
            TypeDisplayed newdisplay = TypeDisplayed.None;

            if (PartyManager.UsingController)
            {
                Rewired.Controller c = PartyManager.LastController;

                // Only the hardware GUID of the last used controller decides the family: a
                // PlayStation match gives Playstation, and every other controller falls back to
                // Xbox icons.
                MenuControlIcons_Data icons = MenuControlIcons_Data.Data;

                if (icons.IsPlaystationController(c.hardwareTypeGuid))
                {
                    newdisplay = TypeDisplayed.Playstation;
                }
                else
                {
                    newdisplay = TypeDisplayed.Xbox;
                }
            }
            else
            {
                newdisplay = TypeDisplayed.Keyboard;
            }

            // For example, with currentDisplay at Xbox and a PlayStation pad now active,
            // newdisplay becomes Playstation and ShowPlaystation runs once; on the next frame the
            // two match and nothing is redone.
            if (newdisplay != currentDisplay)
            {
                if (newdisplay == TypeDisplayed.Keyboard)
                {
                    ShowKeyboard();
                }
                else if (newdisplay == TypeDisplayed.Playstation)
                {
                    ShowPlaystation();
                }
                else if (newdisplay == TypeDisplayed.Xbox)
                {
                    ShowXbox();
                }
            }

            // Stored even when unchanged, so the next frame compares against what this frame
            // decided.
            currentDisplay = newdisplay;
        }

        /// <summary>
        /// Both references are optional here; a missing one is left alone.
        /// </summary>
        void ShowKeyboard()
        {
            if (keyboard != null)
            {
                keyboard.gameObject.SetActive(true);
            }

            if (controller != null)
            {
                controller.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Without a Controller_UI there is nothing to draw into, so the method returns and leaves
        /// the keyboard graphic as it was.
        /// </summary>
        void ShowXbox()
        {
            if (controller == null)
            {
                return;
            }

            if (toDisplay == ButtonType.A)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.A, MenuControlIcons_Data.Data.Xbox_icons.A_glow);
            }
            else if (toDisplay == ButtonType.B)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.B, MenuControlIcons_Data.Data.Xbox_icons.B_glow);
            }
            else if (toDisplay == ButtonType.X)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.X, MenuControlIcons_Data.Data.Xbox_icons.X_glow);
            }
            else if (toDisplay == ButtonType.Y)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.Y, MenuControlIcons_Data.Data.Xbox_icons.Y_glow);
            }
            else if (toDisplay == ButtonType.Start)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.Start, MenuControlIcons_Data.Data.Xbox_icons.Start_glow);
            }
            else if (toDisplay == ButtonType.LB)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.LB, MenuControlIcons_Data.Data.Xbox_icons.LB_glow);
            }
            else if (toDisplay == ButtonType.RB)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.RB, MenuControlIcons_Data.Data.Xbox_icons.RB_glow);
            }
            else if (toDisplay == ButtonType.LT)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.LT, MenuControlIcons_Data.Data.Xbox_icons.LT_glow);
            }
            else if (toDisplay == ButtonType.RT)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.RT, MenuControlIcons_Data.Data.Xbox_icons.RT_glow);
            }
            else if (toDisplay == ButtonType.View)
            {
                // View pairs its own icon with the Start glow.
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.View, MenuControlIcons_Data.Data.Xbox_icons.Start_glow);
            }
            else if (toDisplay == ButtonType.DPadUp)
            {
                // The four d-pad entries pass a transparent Color as the glow argument.
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.DPadUp, Color.clear);
            }
            else if (toDisplay == ButtonType.DPadDown)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.DPadDown, Color.clear);
            }
            else if (toDisplay == ButtonType.DPadRight)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.DPadRight, Color.clear);
            }
            else if (toDisplay == ButtonType.DPadLeft)
            {
                controller.Set(MenuControlIcons_Data.Data.Xbox_icons.DPadLeft, Color.clear);
            }

            // The keyboard is hidden before the controller is shown, leaving only the controller
            // prompt active.
            if (keyboard != null)
            {
                keyboard.gameObject.SetActive(false);
            }

            // Activated last, after Set, so the icon is already correct on the frame it appears.
            controller.gameObject.SetActive(true);
        }

        /// <summary>
        /// Covers the face, shoulder, trigger and Start inputs. For View and the d-pad values no
        /// Set call is made, so the controller keeps whatever icon it held before.
        /// </summary>
        void ShowPlaystation()
        {
            if (toDisplay == ButtonType.A)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.A, MenuControlIcons_Data.Data.Playstation_icons.A_glow);
            }
            else if (toDisplay == ButtonType.B)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.B, MenuControlIcons_Data.Data.Playstation_icons.B_glow);
            }
            else if (toDisplay == ButtonType.X)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.X, MenuControlIcons_Data.Data.Playstation_icons.X_glow);
            }
            else if (toDisplay == ButtonType.Y)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.Y, MenuControlIcons_Data.Data.Playstation_icons.Y_glow);
            }
            else if (toDisplay == ButtonType.Start)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.Start, MenuControlIcons_Data.Data.Playstation_icons.Start_glow);
            }
            else if (toDisplay == ButtonType.LB)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.LB, MenuControlIcons_Data.Data.Playstation_icons.LB_glow);
            }
            else if (toDisplay == ButtonType.RB)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.RB, MenuControlIcons_Data.Data.Playstation_icons.RB_glow);
            }
            else if (toDisplay == ButtonType.LT)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.LT, MenuControlIcons_Data.Data.Playstation_icons.LT_glow);
            }
            else if (toDisplay == ButtonType.RT)
            {
                controller.Set(MenuControlIcons_Data.Data.Playstation_icons.RT, MenuControlIcons_Data.Data.Playstation_icons.RT_glow);
            }

            if (keyboard != null)
            {
                keyboard.gameObject.SetActive(false);
            }

            if (controller != null)
            {
                controller.gameObject.SetActive(true);
            }
        }
    }
}
