/*
 * Persistent singleton that runs the game's state machine across menus, loading, play and game
 * over, tied to Photon networking and scene loading. Starting a matchmade or custom game moves
 * Menus to LoadingGame, pauses the Photon message queue and loads the map through the loading
 * screen. The sceneLoaded callback then creates the game mode, resumes the queue and enters
 * InGame. A Photon game-over event, a quit or a disconnect goes through LoadMenus into
 * LoadingMenu, and the next scene load destroys any networked game mode and returns to Menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using Michsky.LSS;
using Homebrew;
using System.Security.Cryptography;

namespace WELVEREN
{
    public class GameManager : MonoBehaviourPunCallbacks, IOnEventCallback
    {
        /// <summary>
        /// SetGameState gives LoadingTutorial pool setup, but the scene-load callback acts only on
        /// LoadingGame and LoadingMenu.
        /// </summary>
        public enum GameState { Menus, LoadingGame, InGame, GameOver, LoadingMenu, LoadingTutorial, InTutorial }

        public delegate void GameEvent();
        public delegate void GameStateDelegate(GameState gameState);

        /// <summary>
        /// Static, so subscribers are kept across instances; QuitGame invokes it after starting the
        /// menu load.
        /// </summary>
        public static GameEvent onQuitGame;

        /// <summary>
        /// Raised at the end of every SetGameState, after that state's side effects have run.
        /// </summary>
        public GameStateDelegate onGameStateChanged;


        // Gameover Context:
        public enum GameoverContext { QuitGame, PlayedGame } // When game over finishes, we perform different loading screen operations depending on our context.

        /// <summary>
        /// Inspector defaults: no respawns, 10 respawns when allowed, 300 seconds of game time and
        /// a 1x baby health multiplier.
        /// </summary>
        [System.Serializable]
        public class Rules
        {
            public bool allowRespawns = false;
            public int numberOfRespawns = 10;
            public float gameTime = 300f;
            public float babyHealthMultiplier = 1f;
        }

        [SerializeField]
        [Foldout("Debug")]
        GameState gameState = GameState.Menus;
        GameoverContext gameoverContext = GameoverContext.QuitGame;
        /// <summary>
        /// Seconds the GameOver coroutine waits in GameOver before loading the menus.
        /// </summary>
        float GameOverWaitTime = 6f;
        public static GameManager instance;

        public enum LoadMenuContext // When loading the main menu, we use this to determine where to set the main menu state when loading in
        {
            SplashScreen,
            ReturnToSplitscreen,
            ReturnToMainMenu,
            ReturnToCustomGame,
            Disconnect,
            QuitGame
        }

        private LoadMenuContext p_loadMenuContext = LoadMenuContext.SplashScreen;
        public LoadMenuContext LoadMenu_Context
        {
            get
            {
                return p_loadMenuContext;
            }
            private set
            {
                p_loadMenuContext = value;
            }
        }

        public PoolHierarchyManager poolManager;

        public PhotonView phoView;

        AsyncOperation sceneLoad;
        public AsyncOperation SceneLoad { get { return sceneLoad; } }

        Coroutine gameStartRoutine;
        float currCountdownValue;

        public GameState State { get { return gameState; } }

        public static bool InGame {  get { return instance != null && instance.GetGameState() == GameState.InGame; } }

        void Awake()
        {
            // The first instance survives scene loads and registers the load callback once. Any
            // later copy destroys itself immediately, so only one manager handles events.
            if (instance == null)
            {
                DontDestroyOnLoad(gameObject);
                instance = this;
                phoView = GetComponent<PhotonView>();
                SceneManager.sceneLoaded += OnGameSceneLoaded;
                GameplaySettings_Menu.AchievementCheat = false;
            }
            else
                DestroyImmediate(gameObject);
        }

        private void Start()
        {
            DiscordRichPresence.Instantiate();
        }

        /// <summary>
        /// The state is assigned first, so the side effects and listeners below see the new value.
        /// Only Menus, LoadingGame, LoadingTutorial and InGame have side effects here.
        /// </summary>
        void SetGameState(GameState target)
        {
            gameState = target;

            if (gameState == GameState.InGame)
            {
                // Entering play marks the context as a played game; QuitGame sets it back to
                // QuitGame.
                gameoverContext = GameoverContext.PlayedGame;
            }
            if (gameState == GameState.LoadingGame)
            {
                SoundManager.PlaySound(StaticStrings.mainMenuMusic_Stop, null);
                SoundManager.PlaySound("Lobby_Music_Stop", null);

                // Pools are set up as loading begins, for games and tutorials alike.
                poolManager.InitializePools();
            }
            if (gameState == GameState.LoadingTutorial)
            {
                poolManager.InitializePools();
            }
            if (gameState == GameState.Menus)
            {
                PPFXProfiles.ResetAllPPFX();

                PartyManager.SaveAllLocalGames();

                AkSoundEngine.StopAll();

                // The music choice reads the first party member's audio save, so the party needs
                // at least one member when entering Menus.
                if (PartyManager.instance.PartyMembers[0].GameSaveData.AudioSave.ClassicMusic)
                    SoundManager.PlaySound("Play_ClassicTheme");
                else
                    SoundManager.PlaySound("Lobby_Music");
            }
            
            onGameStateChanged?.Invoke(target);
        }

        void OnEnable()
        {
            // Registering lets Photon deliver raised events to OnEvent; OnDisable removes the
            // registration.
            PhotonNetwork.AddCallbackTarget(this);
        }

        void OnDisable()
        {
            PhotonNetwork.RemoveCallbackTarget(this);
        }

        public void OnEvent(EventData eventData)
        {
            if (eventData.Code == PhotonEvents.TEAM_GAME_OVER || eventData.Code == PhotonEvents.FFA_GAME_OVER)
            {
                // The payload is read as an object array whose first element is the winner as an
                // int. The rules are captured before the scene change so GetLastGameRules can
                // still report them afterwards.
                int winner = (int)((object[])eventData.CustomData)[0];
                lastGameRules = GameMode.instance.Settings;
                StartCoroutine(GameOver(winner));
            }
        }


        public Character mostRecentlyDied { get; private set; }
        public void SetLastCharacterDied(Character c)
        {
            mostRecentlyDied = c;
        }

        /// <summary>
        /// Pausing the queue holds incoming Photon messages until OnGameSceneLoaded turns it back
        /// on.
        /// </summary>
        public void OnPreGameLoad()
        {
            finishedLoading = false;
            PhotonNetwork.IsMessageQueueRunning = false;
        }

        bool IsOnlinePlay()
        {
            return !PhotonNetwork.OfflineMode;
        }

        GamemodeSettings_JSON lastGameRules;
        public GamemodeSettings_JSON GetLastGameRules() { return lastGameRules; }



        bool finishedLoading = false;

        // Scene loading is altered because our map uses sub scenes, when the controlled AsyncOperation returns, the map is not yet loaded.

        Map_Data last_map;
        GamemodeSettings_Data matchmade_data;

        /// <summary>
        /// Runs for every loaded scene and acts only in the two loading states; other loads get
        /// just the active-scene and lighting steps.
        /// </summary>
        void OnGameSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // We don't want MainUI to be set as active for no reason.
            if (scene.name != "MainUI")
                SceneManager.SetActiveScene(scene);

            // Load Graphics

            if (WELVERENGraphics.CurrentGraphics == null && PartyManager.instance != null && PartyManager.instance.PartyMembers.Count > 0)
            {
                // Reapplies the saved lighting choice when no graphics are current and the party
                // has a member.
                bool light = PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.lighting;
                PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.SetLighting(light);
            }

            if (gameState == GameState.LoadingGame)
            {
                // Matchmade data stored by YieldThenLoad overrides the game mode settings. For
                // custom games it is null, and the existing settings are used.
                if(matchmade_data != null)
                    GamemodeSettings.instance.InitializeFromData(matchmade_data);
                

                GamemodeSettings.CreateGamemode();

                // This will allow us to fire events to other clients and prevent other clients from destroying events they do not have
                PhotonNetwork.IsMessageQueueRunning = true;

                SetGameState(GameState.InGame);
            }
            else if (gameState == GameState.LoadingMenu) // Game Over / Disconnect
            {
                // Removes the networked game mode left over from the match before returning to
                // Menus.
                if (GameMode.instance != null)
                    PhotonNetwork.Destroy(GameMode.instance.gameObject);

                SetGameState(GameState.Menus);
            }
        }

        public void SetCurrentLobby(GameLobby lobby)
        {

        }

        System.Collections.IEnumerator WaitSceneLoad(int id)
        {
            // Polls once per frame until the async load reports done.
            var op = SceneManager.LoadSceneAsync(id);

            while (!op.isDone)
                yield return null;

            yield break;
        }
        public void StartMatchmadeGame(GamemodeSettings_Data matchmadeData, Map_Data garaunteedMap, Map_JSON garaunteedMapSettings)
        {
            // Starts only from Menus, so a second request while loading or playing is ignored.
            if (gameState != GameState.Menus)
            {
                return;
            }

            SetGameState(GameState.LoadingGame);

            LoadMap(garaunteedMap, garaunteedMapSettings, matchmadeData);
        }

        public void StartCustomGame(Map_Data garaunteedMap, Map_JSON garaunteedMapSettings)
        {
            if (gameState != GameState.Menus)
            {
                return;
            }

            SetGameState(GameState.LoadingGame);
            LoadMap(garaunteedMap, garaunteedMapSettings);
        }

        void LoadMap(Map_Data toLoad, Map_JSON settings, GamemodeSettings_Data matchmadeData = null)
        {
            StartCoroutine(YieldThenLoad(toLoad, settings, matchmadeData));
        }

        IEnumerator YieldThenLoad(Map_Data toLoad, Map_JSON settings, GamemodeSettings_Data matchmadeData = null)
        {
            // Waits one frame and then half a second before pausing the message queue and loading.
            yield return null;
            yield return new WaitForSeconds(.5f);

            PhotonNetwork.IsMessageQueueRunning = false;
            last_map = toLoad;
            matchmade_data = matchmadeData;

            // The loading screen prefab comes from the matchmade data when given, otherwise from
            // the current game mode settings.
            if (matchmadeData == null)
                LoadingScreen.prefabName = GamemodeSettings.instance.ReferenceData.gamemodeSettings.LoadScreenPrefabName;
            else
                LoadingScreen.prefabName = matchmadeData.gamemodeSettings.LoadScreenPrefabName;

            LoadingScreen.LoadScene(toLoad.loadName);
            
        }

        IEnumerator GameOver(int winner)
        {
            // Stays in GameOver for GameOverWaitTime, 6 seconds by default, then loads the menus.
            SetGameState(GameState.GameOver);
            yield return new WaitForSeconds(GameOverWaitTime);
            LoadMenus();
        }

        void LoadMenus()
        {
            // A context set beforehand by QuitGame is kept. Otherwise offline play returns to
            // splitscreen, and online the room type picks main menu or custom game; any other room
            // type leaves the previous context.
            if (LoadMenu_Context != LoadMenuContext.QuitGame) // Already determined
            {
                if (PhotonNetwork.OfflineMode == true)
                {
                    // Came from Splitscreen Game
                    LoadMenu_Context = LoadMenuContext.ReturnToSplitscreen;
                }
                else 
                {
                    if(NetworkManager.CurrentRoomType == NetworkManager.RoomType.Game)
                    {
                        LoadMenu_Context = LoadMenuContext.ReturnToMainMenu;
                    }
                    
                    else if(NetworkManager.CurrentRoomType == NetworkManager.RoomType.Custom)
                        LoadMenu_Context = LoadMenuContext.ReturnToCustomGame;
                }

            }
            // LoadingMenu is set before the load so OnGameSceneLoaded takes the menu branch.
            SetGameState(GameState.LoadingMenu);
            LoadingScreen.prefabName = "Menu_LoadScreen";
            LoadingScreen.LoadScene("Menu");

            // Only matchmade rooms are told the game has finished.
            if(NetworkManager.instance.GetCurrentRoomType() == NetworkManager.RoomType.Game)
                NetworkManager.instance.MatchmadeGameFinished();

            
        }

        public GameState GetGameState()
        {
            return gameState;
        }

        public void QuitGame()
        {
            // The user wants to quit. So we clear everything up, and return to the main menu.

            if (gameState != GameState.InGame)
                return;

            // The context is set before LoadMenus so that LoadMenus keeps QuitGame instead of
            // choosing from the room type.
            gameoverContext = GameoverContext.QuitGame;
            LoadMenu_Context = LoadMenuContext.QuitGame;
            LoadMenus();

            onQuitGame?.Invoke();
        }

        public override void OnDisconnected(DisconnectCause cause)
        {
            // We may get disconnected while loading the game... so, let's clear that up.
            base.OnDisconnected(cause);

            // Only a disconnect during play or loading sends the player back to the menus.
            if (gameState == GameState.InGame || gameState == GameState.LoadingGame)
            {
                LoadMenus();
                // Set after LoadMenus picks one from the room type; the menu scene reads it once loaded.
                LoadMenu_Context = LoadMenuContext.Disconnect;
            }
        }

        IEnumerator WaitForGameLoad(NetworkManager.DisconnectType type)
        {
            // Wait for the game to finish loading before quitting.

            while (gameState != GameState.InGame)
            {
                yield return null;
            }

            yield return null;

            QuitGame();
        }
    }
}
