/*
 * Decides which main-menu screen is shown, both on scene start and in response to Photon network
 * callbacks, invites and player sign-outs. Start hands the context and disconnect cause kept by
 * GameManager and NetworkManager to SetupMenuFromContext. That method opens the splash screen, a
 * panel inside the main panel manager or a standalone menu, sometimes with an error prompt.
 * GoToMenu first closes the loading screen and the splash screen before opening its target. Invite
 * and sign-out handlers are subscribed in OnEnable and removed in OnDisable, so they fire only
 * while the menu is enabled.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using static WELVEREN.GameManager;
using static WELVEREN.PartyManager;

namespace WELVEREN
{
    public class MainMenu : MonoBehaviourPunCallbacks
    {
        [SerializeField]
        WELVERENMenu splashScreen;

        [SerializeField]
        WELVERENMenu splitscreen;

        [SerializeField]
        WELVERENMenu play;

        [SerializeField]
        WELVERENMenu customGame;

        [SerializeField]
        WELVERENMenu customLobbies;

        [SerializeField]
        WELVERENMenu connectingScreen;

        [SerializeField]
        Michsky.UI.Zone.MainPanelManager mainPanels;

        [SerializeField]
        Animator background_animator;

        [SerializeField]
        GeneralLoading_Menu general_loading_menu;

        [SerializeField]
        WELVERENCursor cursor;

        [SerializeField]
        Canvas canvas;

        public override void OnEnable()
        {
            base.OnEnable();
            WELVERENInvite.OnAcceptedInvite += OnAcceptedInvite;
            PartyManager.onPlayerRemoved += PlayerSignedOut;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            WELVERENInvite.OnAcceptedInvite -= OnAcceptedInvite;
            PartyManager.onPlayerRemoved -= PlayerSignedOut;
        }

        void OnAcceptedInvite(string PhotonRoomId)
        {
            GoToMenu(connectingScreen, false);
        }

        void PlayerSignedOut(PartyMember player)
        {
            // Return to splash screen if player is signed out from menu
            if (PartyManager.PartySize == 0)
            {
                SetupMenuFromContext(LoadMenuContext.Disconnect, DisconnectCause.Exception);
            }
        }

        void Start()
        {
            // The canvas renders through the persistent menu camera; MenuCamera.Cam is null if no
            // MenuCamera instance exists.
            canvas.worldCamera = MenuCamera.Cam;
            SetupMenuFromContext(GameManager.instance.LoadMenu_Context, NetworkManager.instance.LastDisconnectCause);
        }

        public override void OnDisconnected(DisconnectCause cause)
        {
            base.OnDisconnected(cause);

            // Disconnects the client asked for itself are ignored here; any other cause rebuilds
            // the menu as a Disconnect with that cause.
            if(cause != DisconnectCause.DisconnectByClientLogic)
            {
                SetupMenuFromContext(LoadMenuContext.Disconnect, cause);
            }
        }

        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();
            if (NetworkManager.instance.GetCurrentRoomType() == NetworkManager.RoomType.Custom)
            {
                GoToMenu(customGame);

            }
        }

        public override void OnLeftRoom()
        {
            base.OnLeftRoom();
            // In offline mode, leaving a room shows the connecting screen as a standalone menu
            // rather than inside the main panels.
            if(PhotonNetwork.OfflineMode)
            {
                GoToMenu(connectingScreen, false);
                return;
            }
            if(NetworkManager.instance.LastLeaveType == NetworkManager.LeaveType.QuitCustomLobby)
            {
                return; // handled in OnJoinedLobby
            }
            if(!play.IsOpen)
            {   // If it was closed by the network disconnect prompt, don't reopen it
                GoToMenu(play);
            }
        }

        public override void OnJoinedLobby()
        {
            base.OnJoinedLobby();
            if(NetworkManager.CurrentLobbyType == NetworkManager.WELVERENLobby.Custom)
            {
                GoToMenu(customLobbies);
            }
        }

        void SetupMenuFromContext(LoadMenuContext context, DisconnectCause cause = DisconnectCause.Exception)
        {
            // The cursor is hidden only when the context passed in is SplashScreen; a Disconnect
            // that is turned into SplashScreen below keeps the cursor active.
            cursor.gameObject.SetActive(context != LoadMenuContext.SplashScreen);

            UnityEngine.Debug.Log("Settuping up from context: " + context);

            // Disconnect is resolved first: an empty party becomes the splash-screen case with an
            // error prompt, and a disconnect caused by a player sign-out opens the play menu with
            // the same prompt and stops. Any other disconnect falls through to the final
            // Disconnect branch.
            if (context == LoadMenuContext.Disconnect)
            {
                if (PartyManager.instance.PartyMembers.Count == 0)
                {
                    context = LoadMenuContext.SplashScreen;
                    Prompt.DisplayPrompt("Error", "A player was signed out at an invalid time.", "Ok Daddy", string.Empty, null, null);
                }
                else
                {
                    if (NetworkManager.instance.LastWELVERENDisconnectCause == NetworkManager.DisconnectType.PlayerSignout)
                    {
                        GoToMenu(play);
                        Prompt.DisplayPrompt("Error", "A player was signed out at an invalid time.", "Ok Daddy", string.Empty, null, null);
                        return;
                    }
                }
            }

            if(context == LoadMenuContext.SplashScreen)
            {
                splashScreen.OpenMenu();
                mainPanels.CloseMenu();
                return;
            }

            if(context == LoadMenuContext.QuitGame)
            {
                // Quitting a game returns offline sessions to the splitscreen menu and online ones
                // to the main panels with the splash screen closed.
                if(PhotonNetwork.OfflineMode)
                {
                    GoToMenu(splitscreen);
                }
                else
                {
                    splashScreen.CloseMenu();
                    mainPanels.GetComponent<WELVERENMenu>().OpenMenu();
                }
                
                return;
            }

            if (context == LoadMenuContext.ReturnToMainMenu)
            {
                background_animator.Play("Switch");
                mainPanels.GetComponent<WELVERENMenu>().OpenMenu();
                return;
            }

            if (context == LoadMenuContext.ReturnToSplitscreen)
            {
                GoToMenu(splitscreen);
                return;
            }

            if (context == LoadMenuContext.ReturnToCustomGame)
            {
                GoToMenu(customGame);
                return;
            }

            if(context == LoadMenuContext.Disconnect)
            {
                // A disconnect while an accepted invite is still connecting to Photon shows the
                // connecting screen instead of an error.
                if(NetworkManager.instance.JoiningInviteState == NetworkManager.InviteState.ConnectingToPhoton)
                {
                    OnAcceptedInvite(string.Empty);
                    return;
                }
                Prompt.DisplayPrompt("Disconnected", "Failed to connect to the WELVEREN Server. \n Error Message:" + cause.ToString(), "Ok Daddy", string.Empty, null, null);
                GoToMenu(play);
                return;
            }
        }

        /// <summary>
        /// Example: GoToMenu(play) when play is already the current, open panel returns after only
        /// closing the loading and splash screens; otherwise the main panel manager is opened, play
        /// is swapped into slot 0 and slot 0 is opened, with openOnEnable held at -1 during those
        /// calls and set back to 0 afterwards. With swapIntoMainPanels false, the main panels are
        /// closed and toOpen is opened on its own.
        /// </summary>
        void GoToMenu(WELVERENMenu toOpen, bool swapIntoMainPanels = true)
        {
            general_loading_menu.Menu.CloseMenu();
            if (splashScreen.IsOpen)
            {
                splashScreen.CloseMenu();
            }
            if(swapIntoMainPanels)
            {
                if(mainPanels.CurrentPanel == toOpen && toOpen.IsOpen)
                {
                    return;
                }
                mainPanels.openOnEnable = -1;

                mainPanels.GetComponent<WELVERENMenu>().OpenMenu();
                mainPanels.SetSwapIndex(0);
                mainPanels.SwapOutPanel(toOpen);
                mainPanels.OpenPanel(0);

                mainPanels.openOnEnable = 0;
            }
            else
            {
                mainPanels.CloseMenu();
                toOpen.OpenMenu();
            }


        }

        public void OpenClassicVersion()
        {
            // The path points at an executable in a Classic folder beside the game's data folder;
            // nothing is started when that file is missing.
            string filePath = Application.dataPath + "/../Classic/WhosYourDaddy.exe";
            if (File.Exists(filePath))
            {
                UnityEngine.Debug.LogError("Attempting to open classic version...: " + filePath);
               
                Process.Start(filePath);
                
                UnityEngine.Debug.LogError("done...");
            }
            else
            {
                UnityEngine.Debug.LogError("Could not find classic version.");
            }
        }
    }
}
