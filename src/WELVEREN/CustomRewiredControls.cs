/*
 * Drives a rebinding panel for one Rewired player using keyboard and mouse. Each CustomControl row
 * pairs an action name and axis range with the label that shows its bound element.
 * InitializeWithPlayer caches the player's first keyboard and mouse and their "Default" maps, and
 * UpdateButtons labels each row from those maps. ChangeControl starts both mappers at once so the
 * first key or mouse button pressed wins; OnInputMapped then stops both and relabels, and
 * conflicts are always answered with Replace. The nested Sensitivity block keeps a sensitivity and
 * invert value per party member through PlayerPrefsManager, and Disabler greys out the row buttons
 * while a device is missing.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
namespace WELVEREN
{
    public class CustomRewiredControls : MonoBehaviour
    {
        /// <summary>
        /// One entry per rebindable row; ChangeControl's id and recentId index into this array.
        /// </summary>
        public CustomControl[] actions;
        public Disabler disabler;
        public Sensitivity sensitivity;

        private InputMapper keyboardMapper;
        private InputMapper mouseMapper;

        /// <summary>
        /// Category and layout used to fetch controller maps; InitializeWithPlayer here passes the
        /// same literal values directly.
        /// </summary>
        protected const string category = "Default";
        protected const string layout = "Default";

        protected Player player;

        private ControllerMap keyboardControllerMap;
        private ControllerMap mouseControllerMap;

        private Controller keyboardController;
        private Controller mouseController;

        /// <summary>
        /// Index of the row passed to the last ChangeControl, read back when a mapping event
        /// arrives; -1 until then.
        /// </summary>
        protected int recentId = -1;

        [System.Serializable]
        public class CustomControl
        {
            public string actionName;
            public Text buttonName;
            public AxisRange range;
        }

        [System.Serializable]
        public class Disabler
        {
            public GameObject noneConnectedDisplay;
            public Button[] buttons;

            /// <summary>
            /// True hides the no-controller overlay and makes every button interactable; false does
            /// the reverse.
            /// </summary>
            public void SetControllerConnected(bool state)
            {
                noneConnectedDisplay.SetActive(!state);

                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].interactable = state;
                }
            }
        }

        [System.Serializable]
        public class Sensitivity
        {
            /// <summary>
            /// Passed alongside uniqueId to every PlayerPrefsManager call, one for sensitivity and
            /// one for invert.
            /// </summary>
            public string PPSuffix = "EnterPlayerPrefsSuffix";
            public string PPInvertSuffix = "EnterInvertSuffix";

            /// <summary>
            /// Stays "-1" until SetPlayer finds a party, so any save made before that uses "-1" as
            /// the id.
            /// </summary>
            string uniqueId = "-1";

            public Toggle invert;

            public Text sens;
            public float interval;
            public float min;
            public float max;
            public float defaultSens;
            float currentSens;

            /// <summary>
            /// Returns without changes when there is no PartyManager or the party is empty.
            /// Otherwise it maps the Rewired player id to a game id, uses that to index
            /// PartyMembers, and loads that member's values.
            /// </summary>
            public void SetPlayer(Player player)
            {
                if (PartyManager.instance == null) return;
                if (PartyManager.instance.PartyMembers.Count == 0) return;
                string uniqueId = PartyManager.instance.PartyMembers[PartyManager.instance.GetGameId(player.id)].OnlineID;
                this.uniqueId = uniqueId;
                currentSens = PlayerPrefsManager.GetFloat(uniqueId, PPSuffix, defaultSens);
                // Invert is stored as a float multiplier: -1 means inverted, and 1, the default
                // when nothing is stored, means normal.
                invert.isOn = PlayerPrefsManager.GetFloat(uniqueId, PPInvertSuffix, 1) == -1.0f;
                sens.text = currentSens.ToString("F1");
            }

            /// <summary>
            /// Steps by interval times sign, clamps to the range min to max, and saves at once. For
            /// example, interval 0.5, current 9.8, max 10 and sign 1 give 10.3, which is clamped to
            /// 10 and shown as "10.0".
            /// </summary>
            public void ChangeSensitivity(int sign)
            {
                currentSens += (interval * sign);
                if (currentSens > max)
                {
                    currentSens = max;
                }
                else if (currentSens < min)
                {
                    currentSens = min;
                }

                sens.text = currentSens.ToString("F1");
                PlayerPrefsManager.SaveFloat(uniqueId, PPSuffix, currentSens);
            }

            /// <summary>
            /// Resets and saves sensitivity and unticks the toggle, but stores no invert value
            /// itself.
            /// </summary>
            public void RestoreDefault()
            {
                currentSens = defaultSens;
                sens.text = currentSens.ToString("F1");
                invert.isOn = false;
                PlayerPrefsManager.SaveFloat(uniqueId, PPSuffix, currentSens);
            }

            /// <summary>
            /// Saves -1 when inverted and 1 otherwise, matching how SetPlayer reads it back.
            /// </summary>
            public void Invert(bool state)
            {
                if (state)
                {
                    PlayerPrefsManager.SaveFloat(uniqueId, PPInvertSuffix, -1);
                }
                else
                {
                    PlayerPrefsManager.SaveFloat(uniqueId, PPInvertSuffix, 1);
                }
            }
        }

        /// <summary>
        /// Both mappers use a five-second timeout, ignore mouse X and Y movement and share the same
        /// handlers. Only the keyboard mapper rejects keys with modifiers.
        /// </summary>
        virtual protected void Start()
        {
            keyboardMapper = new InputMapper();
            keyboardMapper.InputMappedEvent += OnInputMapped;
            keyboardMapper.ConflictFoundEvent += OnConflictFound;

            keyboardMapper.options.timeout = 5; // time out in 5 seconds

            keyboardMapper.options.ignoreMouseXAxis = true;
            keyboardMapper.options.ignoreMouseYAxis = true;

            keyboardMapper.options.allowKeyboardKeysWithModifiers = false;

            mouseMapper = new InputMapper();
            mouseMapper.InputMappedEvent += OnInputMapped;
            mouseMapper.ConflictFoundEvent += OnConflictFound;

            mouseMapper.options.timeout = 5; // time out in 5 seconds

            mouseMapper.options.ignoreMouseXAxis = true;
            mouseMapper.options.ignoreMouseYAxis = true;
        }

        /// <summary>
        /// Re-fetches both devices each frame so the disabler follows connects and disconnects; the
        /// panel counts as connected only when both are present.
        /// </summary>
        virtual protected void Update()
        {
            if (player != null)
            {
                keyboardController = player.controllers.GetController(ControllerType.Keyboard, 0);
                mouseController = player.controllers.GetController(ControllerType.Mouse, 0);
                if (keyboardController == null || mouseController == null)
                {
                    disabler.SetControllerConnected(false);
                }
                else
                {
                    disabler.SetControllerConnected(true);
                }
            }
        }

        /// <summary>
        /// Must run before UpdateButtons or ChangeControl, which read the cached maps; a map is
        /// left unchanged when its device is missing.
        /// </summary>
        virtual public void InitializeWithPlayer(Player player)
        {
            this.player = player;
            keyboardController = player.controllers.GetController(ControllerType.Keyboard, 0);
            if (keyboardController != null)
            {
                keyboardControllerMap = player.controllers.maps.GetMap(keyboardController.type, keyboardController.id,
                    "Default", "Default");
            }

            mouseController = player.controllers.GetController(ControllerType.Mouse, 0);
            if (mouseController != null)
            {
                mouseControllerMap = player.controllers.maps.GetMap(mouseController.type, mouseController.id, "Default",
                    "Default");
            }
        }

        /// <summary>
        /// For each row, looks for an element map whose ShowInField accepts the row's range,
        /// checking the keyboard first and the mouse only if the keyboard had none. A keyboard
        /// binding therefore wins for display, and NONE! shows when neither device has one.
        /// </summary>
        virtual protected void UpdateButtons()
        {
            for (int i = 0; i < actions.Length; i++)
            {
                int rewiredId = ReInput.mapping.GetAction(actions[i].actionName).id;
                AxisRange axisRange = actions[i].range;

                bool changedSomething = false;

                foreach (var t in keyboardControllerMap.ElementMapsWithAction(rewiredId))
                {
                    if (t.ShowInField(axisRange))
                    {
                        actions[i].buttonName.text = t.elementIdentifierName;
                        changedSomething = true;
                        break;
                    }
                }

                if (!changedSomething)
                {
                    foreach (var t in mouseControllerMap.ElementMapsWithAction(rewiredId))
                    {
                        if (t.ShowInField(axisRange))
                        {
                            actions[i].buttonName.text = t.elementIdentifierName;
                            changedSomething = true;
                            break;
                        }
                    }
                }

                if (!changedSomething)
                {
                    actions[i].buttonName.text = "NONE!";
                }
            }
        }

        /// <summary>
        /// Finds the current keyboard and mouse element for the row so each mapper can replace it,
        /// then starts listening on both devices at once.
        /// </summary>
        virtual public void ChangeControl(int id)
        {
            if (!enabled) return;
            recentId = id;
            int rewiredId = ReInput.mapping.GetAction(actions[id].actionName).id;
            AxisRange axisRange = actions[id].range;
            int keyboardActionMapId = -1;

            foreach (var t in keyboardControllerMap.ElementMapsWithAction(rewiredId))
            {
                if (t.ShowInField(axisRange))
                {
                    keyboardActionMapId = t.id;
                    break;
                }
            }
            int mouseActionMapId = -1;

            foreach (var t in mouseControllerMap.ElementMapsWithAction(rewiredId))
            {
                if (t.ShowInField(axisRange))
                {
                    mouseActionMapId = t.id;
                    break;
                }
            }
            // Both mappers run together; whichever device reports first triggers OnInputMapped,
            // which stops the other.
            keyboardMapper.Start(new InputMapper.Context()
            {
                actionId = ReInput.mapping.GetAction(actions[id].actionName).id,
                controllerMap = keyboardControllerMap,
                actionRange = axisRange,
                actionElementMapToReplace = keyboardControllerMap.GetElementMap(keyboardActionMapId)
            });
            mouseMapper.Start(new InputMapper.Context()
            {
                actionId = ReInput.mapping.GetAction(actions[id].actionName).id,
                controllerMap = mouseControllerMap,
                actionRange = axisRange,
                actionElementMapToReplace = mouseControllerMap.GetElementMap(mouseActionMapId)
            });
        }

        /// <summary>
        /// Labels the edited row at once and stops both mappers so no second mapping lands. It then
        /// relabels all rows, because a replaced conflict may have cleared another row's binding.
        /// </summary>
        virtual protected void OnInputMapped(InputMapper.InputMappedEventData data)
        {
            actions[recentId].buttonName.text = data.actionElementMap.elementIdentifierName;

            keyboardMapper.Stop();
            mouseMapper.Stop();

            UpdateButtons();
        }

        /// <summary>
        /// Always answers Replace, so the new input is taken from whatever action held it.
        /// </summary>
        virtual protected void OnConflictFound(InputMapper.ConflictFoundEventData data)
        {
            data.responseCallback.Invoke(InputMapper.ConflictResponse.Replace);
        }

        /// <summary>
        /// Reloads sensitivity for the player each time the panel opens, and relabels only when
        /// both devices were seen.
        /// </summary>
        virtual protected void OnEnable()
        {
            if (player != null)
            {
                sensitivity.SetPlayer(player);
                if (mouseController != null && keyboardController != null)
                {
                    UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Not virtual, so it also runs for the gamepad subclass; skipped until a player has been
        /// set.
        /// </summary>
        protected void OnDisable()
        {
            if (player != null)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// Acts only when a party exists and this player's game id is 0. It asks PlatformHandler
        /// for the authentication status and writes nothing here.
        /// </summary>
        virtual protected void SaveChanges()
        {
            if (PartyManager.instance.PartyMembers.Count > 0 && PartyManager.instance.GetGameId(player.id) == 0)
            {
                PlatformHandler.instance.GetAuthenticationStatus();
            }
        }

        /// <summary>
        /// Reloads keyboard and mouse defaults, then InitializeWithPlayer fetches the maps again
        /// before UpdateButtons relabels; maps in the UI category are re-enabled at the end.
        /// </summary>
        virtual public void RestoreDefault()
        {
            Debug.Log("RESTORING DEFAULTS");
            sensitivity.RestoreDefault();
            player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
            SaveChanges();
            InitializeWithPlayer(player);
            UpdateButtons();
            player.controllers.maps.SetMapsEnabled(true, "UI");
        }

        /// <summary>
        /// This setter and ChangeInvert are ignored while the component is disabled, so a hidden
        /// panel changes no stored values.
        /// </summary>
        public void ChangeSensitivity(int sign)
        {
            if (enabled)
            {
                sensitivity.ChangeSensitivity(sign);
            }
        }

        public void ChangeInvert(bool invert)
        {
            if (enabled)
            {
                sensitivity.Invert(invert);
            }
        }

        /// <summary>
        /// Keyboard and mouse mode never reports listening.
        /// </summary>
        virtual public bool IsListening()
        {
            return false;
        }

        public Player GetPlayer()
        {
            return player;
        }
    }
}
