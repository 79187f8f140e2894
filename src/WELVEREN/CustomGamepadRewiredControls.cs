/*
 * Specialises the keyboard-and-mouse rebinding panel for a gamepad. It listens on one InputMapper
 * tied to the player's first joystick and its "Default" map, in place of the base class's keyboard
 * and mouse mappers. ChangeControl starts listening for the clicked row and disables the back
 * button. OnInputMapped, OnConflictFound and a timeout each re-enable it, and a successful mapping
 * also stops the mapper and relabels every row. Update re-reads the first joystick each frame and
 * toggles the disabler, while a one-frame justChanged flag stops the click that finished a mapping
 * from starting a new one.
 */
using System.Collections;
using DemoUtils;
using Rewired;
namespace WELVEREN
{
    public class CustomGamepadRewiredControls : CustomRewiredControls
    {
        public OptionsBackButton backButton;
        private InputMapper gamepadMapper;
        private Controller gamepadController;
        private ControllerMap gamepadControllerMap;

        /// <summary>
        /// Set for the rest of the frame in which a mapping completes, through JustChanged;
        /// ChangeControl returns early while it is set.
        /// </summary>
        private bool justChanged;

        /// <summary>
        /// Overrides without calling base, so only the gamepad mapper is created and the base
        /// keyboard and mouse mappers stay unset for this component.
        /// </summary>
        protected override void Start()
        {
            gamepadMapper = new InputMapper();
            gamepadMapper.InputMappedEvent += OnInputMapped;
            gamepadMapper.ConflictFoundEvent += OnConflictFound;
            // A timeout only re-enables the back button; no mapping event fires, so the row keeps
            // its old label.
            gamepadMapper.TimedOutEvent += EnableBackButton;

            gamepadMapper.options.timeout = 5; // time out in 5 seconds

            gamepadMapper.options.ignoreMouseXAxis = true;
            gamepadMapper.options.ignoreMouseYAxis = true;

            gamepadMapper.options.allowKeyboardKeysWithModifiers = false;

        }

        /// <summary>
        /// Also skips base, so keyboard and mouse presence never affects this panel's disabler.
        /// </summary>
        protected override void Update()
        {
            // Re-read every frame so that plugging in or removing a pad updates the buttons.
            if (player != null && player.controllers.joystickCount > 0)
            {
                // Only the first joystick is edited; with two pads connected, index 0 is the one
                // rebound.
                gamepadController = player.controllers.Joysticks[0];
                gamepadControllerMap = player.controllers.maps.GetMap(gamepadController.type, gamepadController.id,
                    layout, category);
            }
            else
            {
                gamepadController = null;
            }

            if (player != null)
            {
                if (gamepadController == null)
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
        /// Unlike the base, this also hands the player to the sensitivity block. When no joystick
        /// is present it leaves gamepadControllerMap at its last value.
        /// </summary>
        public override void InitializeWithPlayer(Player player)
        {
            sensitivity.SetPlayer(player);
            this.player = player;
            if (player.controllers.joystickCount > 0)
            {
                gamepadController = player.controllers.Joysticks[0];
                gamepadControllerMap = player.controllers.maps.GetMap(gamepadController.type, gamepadController.id,
                    layout, category);
            }
            else
            {
                gamepadController = null;
            }
        }

        /// <summary>
        /// Starts the one-frame guard first, so a ChangeControl triggered by the same input this
        /// frame is ignored; recentId is the row set by the last ChangeControl.
        /// </summary>
        protected override void OnInputMapped(InputMapper.InputMappedEventData data)
        {
            StartCoroutine(JustChanged());
            actions[recentId].buttonName.text = data.actionElementMap.elementIdentifierName;
            gamepadMapper.Stop();
            backButton.enabled = true;

            // Relabels every row, because a Replace conflict response may have taken the element
            // from another action.
            UpdateButtons();
        }

        /// <summary>
        /// Re-enables back before the base handler answers Replace, which lets the mapping go
        /// ahead.
        /// </summary>
        protected override void OnConflictFound(InputMapper.ConflictFoundEventData data)
        {
            backButton.enabled = true;
            base.OnConflictFound(data);
        }

        /// <summary>
        /// For each row, shows the name of the first element map whose ShowInField accepts the
        /// row's axis range, or NONE! when none does; reads gamepadControllerMap, which
        /// InitializeWithPlayer or Update must have set.
        /// </summary>
        protected override void UpdateButtons()
        {
            for (int i = 0; i < actions.Length; i++)
            {
                int rewiredId = ReInput.mapping.GetAction(actions[i].actionName).id;
                AxisRange axisRange = actions[i].range;

                bool changedSomething = false;

                foreach (var t in gamepadControllerMap.ElementMapsWithAction(rewiredId))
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
                    actions[i].buttonName.text = "NONE!";
                }
            }
        }

        /// <summary>
        /// Relabels only when a pad was seen; the base version requires keyboard and mouse instead.
        /// </summary>
        protected override void OnEnable()
        {
            if (player != null)
            {
                sensitivity.SetPlayer(player);
                if (gamepadController != null)
                {
                    UpdateButtons();
                }
            }
        }

        /// <summary>
        /// WaitForEndOfFrame resumes after the frame is drawn, so the flag covers only the rest of
        /// the current frame.
        /// </summary>
        IEnumerator JustChanged()
        {
            justChanged = true;
            yield return new UnityEngine.WaitForEndOfFrame();
            justChanged = false;
        }

        /// <summary>
        /// Finds the element now bound to the row's action and range and passes it as
        /// actionElementMapToReplace, so the new input takes its place. With no match the id stays
        /// -1 and is passed to GetElementMap as is.
        /// </summary>
        public override void ChangeControl(int id)
        {
            if (justChanged) return;
            if (!enabled) return;
            recentId = id;
            int rewiredId = ReInput.mapping.GetAction(actions[id].actionName).id;
            AxisRange axisRange = actions[id].range;
            int gamepadActionMapId = -1;

            foreach (var t in gamepadControllerMap.ElementMapsWithAction(rewiredId))
            {
                if (t.ShowInField(axisRange))
                {
                    gamepadActionMapId = t.id;
                    break;
                }
            }
            gamepadMapper.Start(new InputMapper.Context()
            {
                actionId = ReInput.mapping.GetAction(actions[id].actionName).id,
                controllerMap = gamepadControllerMap,
                actionRange = axisRange,
                actionElementMapToReplace = gamepadControllerMap.GetElementMap(gamepadActionMapId)
            });
            UnityEngine.Debug.Log(gamepadMapper.status);
            // Back stays disabled until a mapping, a conflict or the timeout re-enables it.
            backButton.enabled = false;
        }

        /// <summary>
        /// Reloads joystick defaults only. InitializeWithPlayer then fetches the map again before
        /// labels are rebuilt, and maps in the UI category are re-enabled at the end.
        /// </summary>
        public override void RestoreDefault()
        {
            UnityEngine.Debug.Log(":LAKSJF:LAKJF:LSKDJFSDFA");
            sensitivity.RestoreDefault();
            player.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
            SaveChanges();
            InitializeWithPlayer(player);
            UpdateButtons();
            player.controllers.maps.SetMapsEnabled(true, "UI");
        }

        /// <summary>
        /// True while the gamepad mapper waits for input; the base version always returns false.
        /// </summary>
        public override bool IsListening()
        {
            return gamepadMapper.status == InputMapper.Status.Listening;
        }

        void EnableBackButton(InputMapper.TimedOutEventData t)
        {
            backButton.enabled = true;
        }
    }
}
