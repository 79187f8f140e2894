/*
 * Gamepad remapping menu for one party member: on open it picks that player's joystick, or shows a
 * no-controller popup whose active state then blocks setup, reset, revert and save. With a
 * joystick it snapshots the joystick map, sensitivity and invert-Y so CanSave can tell whether
 * anything changed. Clicking a control deletes its current bindings and starts a Rewired
 * InputMapper on the live map; when a mapping arrives the mapper is stopped, the controls are
 * refreshed and a short frame countdown blocks the next edit. Save persists the settings and
 * reopens the menu to take a fresh snapshot.
 */
using Homebrew;
using Rewired;
using Rewired.UI;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
namespace WELVEREN
{
    public class GamepadControls_Menu : Controls_Menu
    {
        [SerializeField]
        WELVERENMenu display_wydmenu;

        [SerializeField]
        WELVERENButton toggle_displaymenu_button;

        [SerializeField]
        GamepadVisualize_Menu display_menu;

        [SerializeField, Foldout("No Controller", false)]
        GameObject noControllerPopup;

        [SerializeField, Foldout("No Controller", false)]
        TextMeshProUGUI noController_tmp;

        InputMapper joystickMapper;

        /// <summary>
        /// property for current joystick map being modified
        /// </summary>
        JoystickMap p_joystickMap;
        /// <summary>
        /// Looked up again on each read from the editor's Rewired player, by the joystick chosen on
        /// open and the "Default" category and layout names; p_joystickMap only holds the latest
        /// result and is cleared on disable, reopen and reset.
        /// </summary>
        JoystickMap CurrentJoystickMap
        {
            get
            {
                p_joystickMap = (JoystickMap)Editor.RewiredPlayer.controllers.maps.GetMap(joystickOnOpen, "Default", "Default");
                return p_joystickMap;
            }
        }

        Joystick joystickOnOpen;

        /// <summary>
        /// Snapshots taken in OpenForPartyMember; CanSave compares against them and RevertChanges
        /// adds the saved map copy back.
        /// </summary>
        JoystickMap joystick_map_on_open;
        float joystick_sensitivity_on_open;
        bool invert_y_on_open;

        void Awake()
        {
            joystickMapper = new InputMapper();
            joystickMapper.InputMappedEvent += OnInputMapped;
            joystickMapper.options.timeout = 0f;
            joystickMapper.options.allowKeyboardKeysWithModifiers = false;
            // A conflicting existing binding is replaced by the new one rather than kept.
            joystickMapper.options.defaultActionWhenConflictFound = InputMapper.ConflictResponse.Replace;
        }

        /// <summary>
        /// Set to 5 when a mapping completes and counted down once per Update while a controller is
        /// present; EditControl refuses while it is above 0, so about five frames pass before
        /// another control can be edited. It keeps falling below 0 afterwards, which does not
        /// change that test.
        /// </summary>
        int yield;
        protected override void Update()
        {
            base.Update();
            if (NoController)
            {
                return;
            }
            yield--;
        }

        public void ToggleVisualization()
        {
            if(display_wydmenu.IsOpen)
            {
                display_wydmenu.CloseMenu();
            }
            else
            {
                display_menu.OpenForPartyMember(Editor, CurrentJoystickMap);
                display_wydmenu.OpenMenu();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            display_wydmenu.CloseMenu();
            p_joystickMap = null;
            joystickMapper.Stop();
        }

        protected override SaveFile GetPlayerSave()
        {
            return Editor.GameSaveData.GamepadControls;
        }

        /// <summary>
        /// Returns false only when the map's element identifiers, the sensitivity and invert-Y all
        /// still equal the values snapshotted on open.
        /// </summary>
        protected override bool CanSave()
        {
            if (MapsAreEqual(joystick_map_on_open, CurrentJoystickMap) && Editor.GameSaveData.GamepadControls.mouseSensitivity == joystick_sensitivity_on_open && Editor.GameSaveData.GamepadControls.invertY == invert_y_on_open)
            {
                return false;
            }
            return true;
        }

        public override void OpenForPartyMember(PartyMember party_member)
        {
            base.OpenForPartyMember(party_member);
            p_joystickMap = null;
            joystickOnOpen = party_member.RewiredPlayer.controllers.GetLastActiveController(ControllerType.Joystick) as Joystick;
            if (joystickOnOpen == null && party_member.RewiredPlayer.controllers.joystickCount > 0)
            {
                //No previous joystick set, use first one available
                joystickOnOpen = party_member.RewiredPlayer.controllers.Joysticks[0];
            }
            // The Contains check also catches a last-active joystick that is no longer assigned to
            // this player; the popup's active state is what NoController reads from then on.
            if (joystickOnOpen == null || !party_member.RewiredPlayer.controllers.Joysticks.Contains(joystickOnOpen))
            {
                //No joystick found
                SetupColors(party_member);
                noControllerPopup.gameObject.SetActive(true);
                noController_tmp.text = "no controller detected for player:\n" + party_member.WELVEREN_Name;
            }
            else
            {
                noControllerPopup.gameObject.SetActive(false);
                // A separate JoystickMap object is kept, since CurrentJoystickMap itself is edited
                // in place during remapping.
                joystick_map_on_open = new JoystickMap(CurrentJoystickMap);
                joystick_sensitivity_on_open = Editor.GameSaveData.GamepadControls.mouseSensitivity;
                invert_y_on_open = Editor.GameSaveData.GamepadControls.invertY;
                SetupControls();
            }
        }

        public bool NoController
        {
            get
            {
                return noControllerPopup.gameObject.activeSelf;
            }
        }

        protected override void SetupControls()
        {
            if (NoController)
            {
                return;
            }
            aim_sensitivity.Slider.SetValueWithoutNotify(Editor.GameSaveData.GamepadControls.mouseSensitivity);
            invert_y.SetToggleSilent(Editor.GameSaveData.GamepadControls.invertY);

            ControllerMap[] maps = { CurrentJoystickMap };
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].Setup(GetMap(maps, controls[i]), joystickOnOpen);
                // Each control gets its binding in the current map, or null if it has none;
                // controls[i] is copied into a local so the click lambda captures that control and
                // not the shared loop index, which ends at controls.Length.
                WELVERENCustomControl control = controls[i];
                controls[i].Button.onClick.AddListener(() => { this.EditControl(control); });
            }
        }


        public override void EditControl(WELVERENCustomControl toEdit)
        {
            if (IsListening() || yield > 0)
            {
                return;
            }
            base.EditControl(toEdit);
            //Remove existing mapping
            for (int i = CurrentJoystickMap.AllMaps.Count - 1; i >= 0; i--)
            {
                // The loop runs from the end because DeleteElementMap shrinks AllMaps, and going
                // backward keeps the unvisited indices valid; every element map for the action is
                // removed, whatever its pole.
                if (CurrentJoystickMap.AllMaps[i].actionDescriptiveName == toEdit.ActionDescriptiveName)
                {
                    int id = CurrentJoystickMap.AllMaps[i].id;
                    CurrentJoystickMap.DeleteElementMap(id);
                }
            }

            string action = string.IsNullOrEmpty(toEdit.AxisName) ? toEdit.ActionDescriptiveName : toEdit.AxisName;

            InputMapper.Context mapperContext = new InputMapper.Context()
            {
                actionName = action,
                controllerMap = CurrentJoystickMap,
                actionRange = toEdit.AxisRange,
            };
            joystickMapper.Start(mapperContext);

            // Refreshing now shows the edited control as unbound, since GetMap finds nothing for
            // the deleted action until the mapper adds one.
            SetupControls();
        }

        public override void RestoreDefaults()
        {
            if (NoController)
            {
                return;
            }
            p_joystickMap = null;
            // Sensitivity goes back to 3 and joystick maps are reloaded from Rewired defaults; the
            // base call then clears invert-Y.
            SetAimSensitivity(3f);
            Editor.RewiredPlayer.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
            base.RestoreDefaults();
        }

        protected override void RevertChanges()
        {
            if (NoController)
            {
                return;
            }
            SetAimSensitivity(Editor.GameSaveData.GamepadControls.mouseSensitivity);
            SetInvertY(Editor.GameSaveData.GamepadControls.invertY);
            // The map snapshotted on open is added back to the player's first joystick.
            Editor.RewiredPlayer.controllers.maps.AddMap(Editor.RewiredPlayer.controllers.Joysticks[0], joystick_map_on_open);
        }

        public override void Save()
        {
            if (NoController)
            {
                return;
            }
            Editor.GameSaveData.GamepadControls.Save(Editor);

            // Reopening takes new snapshots, so CanSave returns false until the next edit.
            OpenForPartyMember(Editor);
        }

        protected override bool IsListening()
        {
            // Any status other than Idle, including a mapping in progress, counts as listening.
            return joystickMapper.status != InputMapper.Status.Idle;
        }

        protected override void OnInputMapped(Rewired.InputMapper.InputMappedEventData data)
        {
            // The mapper is stopped before the base refresh, and the countdown is set last so the
            // input that just finished cannot start another edit.
            joystickMapper.Stop();
            base.OnInputMapped(data);
            yield = 5;
        }

        public override void SetAimSensitivity(float value)
        {
            Editor.GameSaveData.GamepadControls.mouseSensitivity = value;
        }

        public override void SetInvertY(bool value)
        {
            Editor.GameSaveData.GamepadControls.invertY = value;
        }

        protected override void RestoreCachedSave()
        {
        }

        protected override void CacheSave()
        {
        }
    }
}
