/*
 * Decides which Rewired player drives an options menu and configures the menu for that player. For
 * the Main type, enabling the menu hands control to whoever pressed UISubmit that frame, or to
 * player 0 if nobody did, with UI maps left enabled for that player and disabled for players who
 * did not press. Disabling resets the menu and re-enables UI maps for every playing player. The
 * chosen player's party name is shown, the custom control listeners are bound to that player, and
 * main-player-only buttons are interactable only when the game id is 0.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class OptionsManager : MonoBehaviour
    {
        public Type type;
        public MainPlayerSpecific mainPlayerStuff;
        public PlatformSpecific platformStuff;
        public Text inControlName;
        public CustomRewiredControls[] controlListeners;

        Rewired.Player playerInControl;
        int playerInControlGameId;

        InGameMenu inGame;

        /// <summary>
        /// Awake runs before the first OnEnable, so platform objects, buttons and scripts are set
        /// up before the player check.
        /// </summary>
        void Awake()
        {
            platformStuff.Initialize();
        }

        private void OnEnable()
        {
            // We are most likely not in a game scene
            if (PartyManager.instance == null)
                return;

            // Somehow we didn't initialize players in party manager
            if (PartyManager.instance.PartyMembers.Count == 0)
                return;

            // Check to see if anyone pressed a submit in order to determine who is in control
            if (type == Type.Main)
            {
                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    Rewired.Player player = ReInput.players.GetPlayer(i);

                    // GetButtonDown is true only on the frame of the press, so this catches the
                    // submit that opened the menu. If several players press in that frame, the
                    // highest index ends up in control.
                    if (player.GetButtonDown("UISubmit"))
                    {
                        playerInControl = player;
                        // Converts the Rewired id to the party's game id.
                        playerInControlGameId = PartyManager.instance.GetGameId(player.id);

                        InitializeListeners();

                        player.controllers.maps.SetMapsEnabled(true, "UI");
                    }

                    else
                        player.controllers.maps.SetMapsEnabled(false, "UI");
                }

                // If nobody pressed anything, default to player 0 in control
                if (playerInControl == null)
                {
                    // For a Main menu, playerInControl is null here unless a press was seen,
                    // because OnDisable clears it.
                    playerInControl = ReInput.players.GetPlayer(0);
                    playerInControlGameId = 0;

                    InitializeListeners();

                    ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "UI");

                    for (int i = 1; i < ReInput.players.playerCount; ++i)
                    {
                        ReInput.players.GetPlayer(i).controllers.maps.SetMapsEnabled(false, "UI");
                    }
                }

                // The game id is also the index into PartyMembers, so game id 2 shows the third
                // member's name.
                inControlName.text = PartyManager.instance.PartyMembers[playerInControlGameId].WELVEREN_Name;

                // Only a player other than game id 0 triggers the not-main selection. For game id
                // 0, SelectNotMain does nothing.
                platformStuff.SelectNotMain(playerInControlGameId != 0);

                mainPlayerStuff.ChangeState(playerInControlGameId == 0);
            }
        }

        /// <summary>
        /// Must run after playerInControl is set, because each listener is bound to that player.
        /// </summary>
        void InitializeListeners()
        {
            for (int i = 0; i < controlListeners.Length; ++i)
            {
                controlListeners[i].InitializeWithPlayer(playerInControl);
            }
        }

        void OnDisable()
        {
            if (type == Type.Main)
            {
                ResetMenu();

                // Cleared so the next OnEnable decides control afresh.
                playerInControl = null;

                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    // Only players marked as playing get their UI maps back. Others keep whatever
                    // state they had.
                    if (ReInput.players.GetPlayer(i).isPlaying)
                        ReInput.players.GetPlayer(i).controllers.maps.SetMapsEnabled(true, "UI");
                }
            }
        }

        /// <summary>
        /// Sets the controlling player directly, skipping the submit check, and applies the same
        /// listener, name and button setup as OnEnable. It does nothing when the party is empty.
        /// </summary>
        public void UniqueSetPlayer(Rewired.Player p)
        {
            if (PartyManager.instance.PartyMembers.Count == 0)
                return;

            playerInControl = p;
            playerInControlGameId = PartyManager.instance.GetGameId(p.id);

            InitializeListeners();

            inControlName.text = PartyManager.instance.PartyMembers[playerInControlGameId].WELVEREN_Name;

            platformStuff.SelectNotMain(playerInControlGameId != 0);

            mainPlayerStuff.ChangeState(playerInControlGameId == 0);
        }

        void ResetMenu()
        {
            platformStuff.ResetMenu();
        }

        public void Back()
        {
        }

        public void SetInGameMenu(InGameMenu inGame)
        {
            this.inGame = inGame;
        }

        [System.Serializable]
        public class MainPlayerSpecific
        {
            public Button[] buttons;

            /// <summary>
            /// Sets every listed button to the same state. OnEnable passes true only for game id 0.
            /// </summary>
            public void ChangeState(bool state)
            {
                for (int i = 0; i < buttons.Length; ++i)
                {
                    buttons[i].interactable = state;
                }
            }
        }

        [System.Serializable]
        public class PlatformSpecific
        {
            public KeepColorOnSelect[] selectOnReset;
            public KeepColorOnSelect[] selectNotMain;
            public EnableOnClick[] enableOnReset;
            public EnableOnClick[] enableNotMain;
            public GameObject[] objects;
            public Button[] buttons;
            public MonoBehaviour[] scriptsToEnable;
            public MonoBehaviour[] scriptsToDisable;

            public KeepColorOnSelect[] xboxSelectOnReset;
            public KeepColorOnSelect[] xboxSelectNotMain;
            public EnableOnClick[] xboxEnableOnReset;
            public EnableOnClick[] xboxEnableNotMain;
            public GameObject[] xboxObjects;
            public Button[] xboxButtons;
            public MonoBehaviour[] xboxScriptsToEnable;
            public MonoBehaviour[] xboxScriptsToDisable;

            public KeepColorOnSelect[] mobileSelectOnReset;
            public KeepColorOnSelect[] mobileSelectNotMain;
            public EnableOnClick[] mobileEnableOnReset;
            public EnableOnClick[] mobileEnableNotMain;
            public GameObject[] mobileObjects;
            public Button[] mobileButtons;
            public MonoBehaviour[] mobileScriptsToEnable;
            public MonoBehaviour[] mobileScriptsToDisable;

            /// <summary>
            /// Activates the listed objects, makes the listed buttons interactable, and enables or
            /// disables the listed scripts.
            /// </summary>
            public void Initialize()
            {
                for (int i = 0; i < objects.Length; ++i)
                {
                    objects[i].SetActive(true);
                }

                for (int i = 0; i < buttons.Length; ++i)
                {
                    buttons[i].interactable = true;
                }

                for (int i = 0; i < scriptsToEnable.Length; ++i)
                {
                    scriptsToEnable[i].enabled = true;
                }

                for (int i = 0; i < scriptsToDisable.Length; ++i)
                {
                    scriptsToDisable[i].enabled = false;
                }
            }

            /// <summary>
            /// Runs from OnDisable of a Main menu. It selects each reset target and calls
            /// EnableStuff on each reset enabler.
            /// </summary>
            public void ResetMenu()
            {
                for (int i = 0; i < selectOnReset.Length; ++i)
                {
                    selectOnReset[i].SetSelected();
                }

                for (int i = 0; i < enableOnReset.Length; ++i)
                {
                    enableOnReset[i].EnableStuff();
                }
            }

            public void SelectNotMain(bool select)
            {
                if (select)
                {
                    for (int i = 0; i < selectNotMain.Length; ++i)
                    {
                        selectNotMain[i].SetSelected();
                    }

                    for (int i = 0; i < enableNotMain.Length; ++i)
                    {
                        enableNotMain[i].EnableStuff();
                    }
                }
            }
        }

        /// <summary>
        /// Type of options menu
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Only Main runs the player detection in OnEnable and the reset in OnDisable. InGame
            /// skips both.
            /// </summary>
            Main, InGame
        }
    }
}
