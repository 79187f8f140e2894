/*
 * Shared base for control-remapping menus: a subclass reports whether it is listening for a new
 * binding, and while it is, the prompt object is shown and this menu's own input is skipped.
 * EditControl turns AllowInput off on the listed menus, and it is turned back on when a mapping
 * completes, when the object is disabled or when the menu closes. Static and protected helpers
 * compare two Rewired controller maps and find the element map bound to a custom control's action
 * and pole.
 */
using Homebrew;
using UnityEngine;
namespace WELVEREN
{
    public abstract class Controls_Menu : Settings_Menu<SaveFile>
    {
        [SerializeField, Foldout("Setup", false)]
        WELVERENMenu[] disableInputWhileListening;

        [SerializeField, Foldout("Setup", false)]
        GameObject listeningPrompt;

        [SerializeField, Foldout("Setup", false)]
        protected WELVERENSlider aim_sensitivity;

        [SerializeField, Foldout("Setup", false)]
        protected WELVERENToggle invert_y;

        [SerializeField, Foldout("Setup", false)]
        protected WELVERENCustomControl[] controls;

        /// <summary>
        /// Reset to 0 on every HandleInput call made while listening, and raised to 1 by the first
        /// call after listening stops.
        /// </summary>
        int listenYield;

        protected abstract bool IsListening();

        public virtual void EditControl(WELVERENCustomControl toEdit)
        {
            for(int i = 0; i < disableInputWhileListening.Length; i++)
            {
                disableInputWhileListening[i].AllowInput = false;
            }
        }

        protected override void Update()
        {
            base.Update();
            listeningPrompt.gameObject.SetActive(IsListening());
        }

        public abstract void SetAimSensitivity(float value);
        public abstract void SetInvertY(bool value);

        public override void RestoreDefaults()
        {
            SetInvertY(false);
            base.RestoreDefaults();
        }

        /// <summary>
        /// Returns false if either map is null, even when both are; otherwise the maps match only
        /// when they have the same number of element maps and the element identifier names agree
        /// position by position, so the same bindings in a different order count as different. The
        /// actions bound to those elements are not compared.
        /// </summary>
        protected static bool MapsAreEqual(Rewired.ControllerMap map1, Rewired.ControllerMap map2)
        {
            if (map1 == null || map2 == null) { return false; }
            if (map1.AllMaps.Count != map2.AllMaps.Count)
            {
                return false;
            }

            for (int i = 0; i < map1.AllMaps.Count; i++)
            {
                if (map1.AllMaps[i].elementIdentifierName != map2.AllMaps[i].elementIdentifierName)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Scans the maps in order and returns the first element map whose action descriptive name
        /// and axis contribution both match the control; null entries are logged and skipped, and
        /// null comes back when nothing matches.
        /// </summary>
        protected Rewired.ActionElementMap GetMap(Rewired.ControllerMap[] maps, WELVERENCustomControl controlButton)
        {
            for (int i = 0; i < maps.Length; i++)
            {
                if (maps[i] == null)
                {
                    Debug.Log("map is null");
                }
                else
                {
                    for (int j = 0; j < maps[i].AllMaps.Count; j++)
                    {
                        if (maps[i].AllMaps[j].actionDescriptiveName == controlButton.ActionDescriptiveName && maps[i].AllMaps[j].axisContribution == controlButton.pole)
                        {
                            return maps[i].AllMaps[j];
                        }
                    }
                }
            }
            return null;
        }

        protected override void HandleInput()
        {
            if (IsListening())
            {
                listenYield = 0;
                // Suppress player input while in the process of remapping a key.
                return;
            }
            //Need to give OnMapped an extra update frame to finish resolving it's own input.
            if (listenYield == 0)
            {
                // Example: listening stops, the next call sees 0, sets 1 and returns, and base
                // input runs only from the call after that. Because the field also starts at 0,
                // the first call after the menu is created is skipped the same way.
                listenYield++;
                return;
            }
            base.HandleInput();
        }

        protected virtual void OnInputMapped(Rewired.InputMapper.InputMappedEventData data)
        {
            // Refreshing the controls first lets them show the new binding before the locked menus
            // take input again.
            SetupControls();

            for (int i = 0; i < disableInputWhileListening.Length; i++)
            {
                disableInputWhileListening[i].AllowInput = true;
            }
        }

        protected override void OnDisable()
        {
            for (int i = 0; i < disableInputWhileListening.Length; i++)
            {
                disableInputWhileListening[i].AllowInput = true;
            }
        }

        public override void CloseMenu()
        {
            base.CloseMenu();
            for (int i = 0; i < disableInputWhileListening.Length; i++)
            {
                disableInputWhileListening[i].AllowInput = true;
            }
        }

    }
}
