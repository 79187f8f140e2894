/*
 * Keyboard-and-mouse rebinding screen built on Rewired's InputMapper. On open it snapshots the
 * current keyboard and mouse maps, the mouse sensitivity and invert-Y. CanSave compares against
 * that snapshot, and RevertChanges puts the maps back. Editing a control deletes every binding of
 * that action from both maps, then starts two mappers at once, one for each map. The first input
 * captured on either mapper stops both. The screen always edits the first party member's maps,
 * whichever member it is opened for. Save writes the save file and reopens the screen, which takes
 * a new snapshot.
 */
namespace WELVEREN
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Rewired;
    using UnityEngine.EventSystems;
    public class KeyboardControls_Menu : Controls_Menu
    {
        #region Controls
        [Header("Controls")]
        [SerializeField] private WELVERENCustomControl camera_toggle;
        [SerializeField] private WELVERENCustomControl walk_forward;
        [SerializeField] private WELVERENCustomControl walk_backward;
        [SerializeField] private WELVERENCustomControl walk_left;
        [SerializeField] private WELVERENCustomControl walk_right;
        [SerializeField] private WELVERENCustomControl run;
        [SerializeField] private WELVERENCustomControl jump;
        [SerializeField] private WELVERENCustomControl dance;
        [SerializeField] private WELVERENCustomControl crouch;
        [SerializeField] private WELVERENCustomControl interact;
        [SerializeField] private WELVERENCustomControl object_action;
        [SerializeField] private WELVERENCustomControl throw_control;
        [SerializeField] private WELVERENCustomControl drop;
        [SerializeField] private WELVERENCustomControl item1;
        [SerializeField] private WELVERENCustomControl item2;
        [SerializeField] private WELVERENCustomControl item3;
        [SerializeField] private WELVERENCustomControl item4;
        [SerializeField] private WELVERENCustomControl tab;
        [SerializeField] private WELVERENCustomControl menu;
        [SerializeField] private WELVERENCustomControl hideUI;
        #endregion
        /// <summary>
        /// Only the keyboard mapper is checked. That is enough because EditControl starts both
        /// mappers together and OnInputMapped and OnDisable stop both together.
        /// </summary>
        protected override bool IsListening() => keyboardMapper.status != InputMapper.Status.Idle;
        private int DEFAULT_MAP = 0;
        private InputMapper keyboardMapper;
        private InputMapper mouseMapper;
        private KeyboardMap p_keyboardMap;
        private MouseMap p_mouseMap;
        /// <summary>
        /// Each read fetches the "Default" map again from the player. After LoadDefaultMaps or
        /// AddMap, callers therefore get the map that is now live, not an older one.
        /// </summary>
        private KeyboardMap CurrentKeyboardMap
        {
            get
            {
                Keyboard keyboard = Editor.RewiredPlayer.controllers.Keyboard;
                p_keyboardMap = (KeyboardMap)Editor.RewiredPlayer.controllers.maps.GetMap(keyboard, "Default", "Default");
                return p_keyboardMap;
            }
        }
        private MouseMap CurrentMouseMap
        {
            get
            {
                Mouse mouse = Editor.RewiredPlayer.controllers.Mouse;
                p_mouseMap = (MouseMap)Editor.RewiredPlayer.controllers.maps.GetMap(mouse, "Default", "Default");
                return p_mouseMap;
            }
        }
        private void Awake()
        {
            keyboardMapper = new InputMapper();
            keyboardMapper.InputMappedEvent += OnInputMapped;
            keyboardMapper.options.timeout = 0;
            // Ignoring mouse movement means moving the mouse to click cannot be captured as a
            // binding. Only mouse buttons and keys can be bound.
            keyboardMapper.options.ignoreMouseXAxis = true;
            keyboardMapper.options.ignoreMouseYAxis = true;
            // With Replace, pressing a key that already belongs to another action takes that key
            // away from the other action instead of refusing it.
            keyboardMapper.options.defaultActionWhenConflictFound = InputMapper.ConflictResponse.Replace;
            keyboardMapper.options.allowKeyboardKeysWithModifiers = false;

            mouseMapper = new InputMapper();
            mouseMapper.InputMappedEvent += OnInputMapped;
            mouseMapper.options.timeout = 0;
            mouseMapper.options.ignoreMouseXAxis = true;
            mouseMapper.options.ignoreMouseYAxis = true;
            mouseMapper.options.allowKeyboardKeysWithModifiers = false;
            mouseMapper.options.defaultActionWhenConflictFound = InputMapper.ConflictResponse.Replace;
        }
        private void OnConflict(InputMapper.ConflictFoundEventData obj)
        {
            obj.responseCallback(InputMapper.ConflictResponse.Replace);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            // Stopping both mappers on close means a capture that is still waiting cannot bind
            // input after the menu is gone.
            p_keyboardMap = null;
            p_mouseMap = null;
            keyboardMapper.Stop();
            mouseMapper.Stop();
        }
        public override void OpenForPartyMember(PartyMember party_member)
        {
            // The passed member is replaced, so the screen edits the first party member's maps.
            party_member = PartyManager.instance.PartyMembers[0];
            base.OpenForPartyMember(party_member);
            // New maps are built from the live ones as the baseline for CanSave and RevertChanges.
            // They are taken before SetupControls so that later edits show up as differences.
            mouse_map_on_open = new MouseMap(CurrentMouseMap);
            keyboard_map_on_open = new KeyboardMap(CurrentKeyboardMap);
            mouse_sensitivity_on_open = Editor.GameSaveData.keyboardControls.mouseSensitivity;
            invert_y_on_open = Editor.GameSaveData.keyboardControls.invertY;
            SetupControls();
        }
        KeyboardMap keyboard_map_on_open;
        MouseMap mouse_map_on_open;
        float mouse_sensitivity_on_open;
        bool invert_y_on_open;
        protected override void SetupControls()
        {
            // Set settings
            aim_sensitivity.Slider.SetValueWithoutNotify(Editor.GameSaveData.keyboardControls.mouseSensitivity);
            invert_y.SetToggleSilent(Editor.GameSaveData.keyboardControls.invertY);
            // Configure controls
            ControllerMap[] maps = new ControllerMap[]
            {
                CurrentKeyboardMap,
                CurrentMouseMap
            };
            // controls comes from the base class. Old click listeners are removed first, because
            // SetupControls runs on every open and every edit and the handlers would otherwise
            // stack.
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].Setup(GetMap(maps, controls[i]), Editor.RewiredPlayer.controllers.Keyboard);
                controls[i].Button.onClick.RemoveAllListeners();
                // The lambda captures this per-row local, not i. By the time of a click, i would
                // equal controls.Length, and every button would index past the end of the array.
                var controlToEdit = controls[i];
                controls[i].Button.onClick.AddListener(() => EditControl(controlToEdit));
            }
        }
        public override void EditControl(WELVERENCustomControl toEdit)
        {
            // A click while either mapper is still waiting for input is ignored, so only one
            // action is captured at a time.
            if (keyboardMapper.status != InputMapper.Status.Idle)
            {
                return;
            }
            if (mouseMapper.status != InputMapper.Status.Idle)
            {
                return;
            }

            // Get our maps
            ControllerMap[] maps = new ControllerMap[]
            {
                CurrentKeyboardMap,
                CurrentMouseMap,
            };
            var map = GetMap(maps, toEdit);
            // Delete the controls on the maps
            for (int i = 0; i < CurrentKeyboardMap.AllMaps.Count; i++)
            {
                if (CurrentKeyboardMap.AllMaps[i].actionDescriptiveName == toEdit.ActionDescriptiveName)
                {
                    var id = CurrentKeyboardMap.AllMaps[i].id;
                    CurrentKeyboardMap.DeleteElementMap(id);
                    i--;
                }
            }
            for (int i = 0; i < CurrentMouseMap.AllMaps.Count; i++)
            {
                if (CurrentMouseMap.AllMaps[i].actionDescriptiveName == toEdit.ActionDescriptiveName)
                {
                    var id = CurrentMouseMap.AllMaps[i].id;
                    CurrentMouseMap.DeleteElementMap(id);
                    i--;
                }
            }
            // Define our contexts for which to edit controls
            string actionName = (!String.IsNullOrEmpty(toEdit.AxisName)) ? toEdit.AxisName : toEdit.ActionDescriptiveName;
            InputMapper.Context keyboardEditContext = new InputMapper.Context()
            {
                actionName = actionName,
                controllerMap = CurrentKeyboardMap,
                actionRange = toEdit.AxisRange,
            };

            InputMapper.Context mouseEditContext = new InputMapper.Context()
            {
                actionName = actionName,
                controllerMap = CurrentMouseMap,
                actionRange = toEdit.AxisRange,
            };
            // A missing map is only logged. Both mappers still start afterwards.
            if (CurrentKeyboardMap == null)
            {
                Debug.LogError("Keyboard map is null");
            }
            if (CurrentMouseMap == null)
            {
                Debug.LogError("Mouse map is null");
            }
            // Both mappers listen at the same time, so the new binding can be a keyboard key or a
            // mouse button. SetupControls then redraws the rows so they show the deleted bindings
            // while input is awaited.
            keyboardMapper.Start(keyboardEditContext);
            mouseMapper.Start(mouseEditContext);
            SetupControls();
            Debug.Log("editing: " + toEdit.ActionDescriptiveName);
        }
        /// <summary>
        /// Whichever mapper captures first stops both, so the other one cannot add a second binding
        /// for the same action.
        /// </summary>
        protected override void OnInputMapped(InputMapper.InputMappedEventData data)
        {
            Debug.Log($"Mapped{data.actionElementMap.actionDescriptiveName} to: {data.actionElementMap.elementIdentifierName}");
            keyboardMapper.Stop();
            mouseMapper.Stop();
            base.OnInputMapped(data);
        }

        protected override void RevertChanges()
        {
            SetAimSensitivity(Editor.GameSaveData.keyboardControls.mouseSensitivity);
            SetInvertY(Editor.GameSaveData.keyboardControls.invertY);
            // The maps snapshotted on open are added back to the keyboard and mouse, which undoes
            // edits made since the menu was opened.
            Editor.RewiredPlayer.controllers.maps.AddMap(Editor.RewiredPlayer.controllers.Keyboard, keyboard_map_on_open);
            Editor.RewiredPlayer.controllers.maps.AddMap(Editor.RewiredPlayer.controllers.Mouse, mouse_map_on_open);
        }

        /// <summary>
        /// Returns true if any of the four values differs from the snapshot. For example, moving
        /// only the sensitivity from 1 to 1.5 with no binding changes still returns true.
        /// </summary>
        protected override bool CanSave()
        {
            bool keyboardMapChanged = !MapsAreEqual(CurrentKeyboardMap, keyboard_map_on_open);
            bool mouseMapChanged = !MapsAreEqual(CurrentMouseMap, mouse_map_on_open);
            bool mouseSensitivityChanged = Editor.GameSaveData.KeyboardControls.mouseSensitivity != mouse_sensitivity_on_open;
            bool invertXChanged = Editor.GameSaveData.KeyboardControls.invertY != invert_y_on_open;
            return keyboardMapChanged || mouseMapChanged || mouseSensitivityChanged || invertXChanged;
        }

        public override void RestoreDefaults()
        {
            // Restores a sensitivity of 1 and Rewired's default keyboard and mouse maps. The rows
            // are then redrawn from the newly loaded maps before the base class runs its part.
            SetAimSensitivity(1f);
            Editor.RewiredPlayer.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            Editor.RewiredPlayer.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
            p_keyboardMap = null;
            p_mouseMap = null;
            SetupControls();
            base.RestoreDefaults();

        }
        public override void Save()
        {
            // Reopening after the save makes the saved state the new baseline, so CanSave returns
            // false until something changes again.
            Editor.GameSaveData.KeyboardControls.SaveAll(Editor);
            OpenForPartyMember(Editor);
        }

        public override void SetAimSensitivity(float value)
        {
            Editor.GameSaveData.KeyboardControls.mouseSensitivity = value;
        }

        public override void SetInvertY(bool value)
        {
            Editor.GameSaveData.KeyboardControls.invertY = value;
        }

        protected override void CacheSave()
        {
        }

        protected override void RestoreCachedSave()
        {
        }

        protected override SaveFile GetPlayerSave()
        {
            // Both the sensitivity and invert-Y settings and the map saving go through this
            // keyboard-controls section of the save data.
            return Editor.GameSaveData.KeyboardControls;
        }
    }
}
