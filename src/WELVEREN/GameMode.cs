/*
 * Runs one networked match on top of Photon: it waits for players to load, spawns each client's
 * local party as babies or daddies, keeps the match clock, checks win and timeout conditions on
 * the master client, and records results. The master client drives the state changes with a
 * BeginGame RPC and a reliable game-over event. Every client runs the timer and time strings
 * locally, and the master's timer value overwrites them through view serialization. Subclasses
 * supply the winner checks, the death handling and the game-loaded hook, while settings come from
 * JSON in the Photon instantiation data.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;
using Homebrew;
using UnityEngine.Serialization;
using Photon.Realtime;

namespace WELVEREN
{
    public class GameMode : MonoBehaviourPunCallbacks, IPunInstantiateMagicCallback, IOnEventCallback, IPunObservable
    {
        #region Consts
        /// <summary>
        /// Upper bound in seconds on the load wait; once reached, the master starts the match even
        /// if some players have not reported loaded.
        /// </summary>
        private const float MAX_WAIT_FOR_LOAD_TIME = 30f; // 30 seconds
        /// <summary>
        /// Lower bound in seconds on the load wait, so a start is not sent the instant everyone
        /// reports loaded.
        /// </summary>
        private const float MINIMUM_WAIT_FOR_LOAD_TIME = 3f;

        /// <summary>
        /// Grows by frame time only while the state is WaitingForPlayersToLoad; it is compared
        /// against both load-wait bounds in Update.
        /// </summary>
        [SerializeField, Foldout("Debug")] private float waiting_for_load_timer = 0f;
        #endregion

        #region Fields
        public static GameMode instance;

        public enum State
        {
            WaitingForPlayersToLoad,
            InGame,
            Gameover,
            QuitGame,
        }
        [SerializeField] private State gamemode_state;

        /// <summary>
        /// Hour the displayed game clock starts at, so a fresh match reads "12:00" in GetGameHours.
        /// </summary>
        private int gameStartTimeReal = 12;
        [Foldout("Time"), SerializeField] private float timeLimit;
        /// <summary>
        /// Replaced in Awake and InitializeGameMode_JSON, and then every frame in Update as
        /// timeLimit minus gamemodeTimer.
        /// </summary>
        [Foldout("Time"), SerializeField] float timeRemaining = 600f; //minutes * 60, default == 10 minutes
        [SerializeField, Foldout("Time")] private float gamemodeTimer;
        string gameTimeString = "12:00";
        string timeRemainingString = "1:00";
        /// <summary>
        /// Start at -1 so the first UpdateGameTimeString call always differs from the current clock
        /// and builds both strings.
        /// </summary>
        int prevHours = -1;
        int prevMinutes = -1;
        [SerializeField, Foldout("Debug")] GamemodeSettings_JSON gamemodeSettingsCreatedWith = null;

        const string semicolon = ":";
        const string zero = "0";

        #endregion

        #region Set_Gamemode_Options

        private bool allowFog = false;

        [Header("Game logic")]
        [SerializeField] bool GameOver = false;
        [SerializeField, Foldout("Debug")] bool almostOver = false;
        bool winsSaved = false;
        /// <summary>
        /// Returns Color.clear when no instance exists or the id is outside the settings' team
        /// list, so callers get a transparent color, not an exception.
        /// </summary>
        public static Color GetTeamColor(int id)
        {
            if(instance == null)
            {
                Debug.Log("instance is null");
                return Color.clear;
            }
            if(id < 0 || id >= instance.Settings.teams.Count)
            {
                Debug.Log("invalid team id");
                return Color.clear;
            }
            return instance.Settings.teams[id].TeamColor;
        }

        #endregion

        #region Properties
        /// <summary>
        /// The setter is private, so only this class moves the match between states.
        /// </summary>
        public State _State { get { return gamemode_state; } private set { gamemode_state = value; } }
        public float GamemodeTimer { get { return gamemodeTimer; } set { gamemodeTimer = value; } }
        public GamemodeSettings_JSON Settings { get { return gamemodeSettingsCreatedWith; } }
        public Perk_ArrowSelection.BuffOption PerksAllowed { get { return gamemodeSettingsCreatedWith.Options.perks; } }
        public Perk_ArrowSelection.BuffOption SkinBuffsAllowed { get { return gamemodeSettingsCreatedWith.Options.skinBuffs; } }
        public int PointsToWin { get { return gamemodeSettingsCreatedWith.Options.pointsToWin; } }
        public float RespawnTime { get { return gamemodeSettingsCreatedWith.Options.respawnTime; } }
        /// <summary>
        /// Reads false when no instance exists, so static callers can check it before a match is
        /// set up.
        /// </summary>
        public static bool InGame { get { if (instance == null) { return false; } return instance.gamemode_state == State.InGame; } }
        public bool AllowFog { get { return allowFog; } }
        #endregion

        #region Pooled Effects
        private FirePool firepool;
        #endregion

        #region Methods
        #region GoodFunction
        protected void Awake()
        {
            // Only the first GameMode to wake becomes the shared instance and survives scene
            // loads; a later one leaves instance pointing at the first.
            if (instance == null)
            {
                timeRemaining = 10f;
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// Event handlers are attached here and detached in OnDisable, so a disabled or destroyed
        /// mode stops receiving character and quit events, and re-enabling does not add them twice.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            Character.onCharacterPostStart += HandleCharacter;
            Character.onCharacterDied += CharacterDied;
            GameManager.onQuitGame += QuitGame;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            Character.onCharacterPostStart -= HandleCharacter;
            Character.onCharacterDied -= CharacterDied;
            GameManager.onQuitGame -= QuitGame;
        }

        /// <summary>
        /// Hook for subclasses when a character dies; the base class does nothing.
        /// </summary>
        protected virtual void CharacterDied(Character c)
        {

        }

        /// <summary>
        /// Sent by the master to all clients. Each client then leaves the waiting state, spawns
        /// only its own party members and runs OnGameLoaded.
        /// </summary>
        [PunRPC]
        protected void BeginGame()
        {
            gamemode_state = State.InGame;
            SpawnCharacters();
            OnGameLoaded();
        }

        /// <summary>
        /// Team 0 spawns as a baby and any other team as a daddy, using the customization saved for
        /// that local party slot.
        /// </summary>
        private void SpawnCharacters()
        {
            Debug.Log("Characters spawning");
            for (int localId = 0; localId < PartyManager.instance.PartyMembers.Count; localId++)
            {
                int playerTeam = NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, localId);
                CustomizationSave customizationSave = PartyManager.instance.PartyMembers[localId].GameSaveData.CustomizationSave;
                if (playerTeam == 0)
                {
                    SpawnBaby(playerTeam, localId, customizationSave.babySkinName, customizationSave.babyHatName, customizationSave.babyGlassesName);
                }
                else
                {
                    Debug.Log("Spawning a dad");
                    SpawnDaddy(playerTeam, localId, customizationSave.dadSkinName, customizationSave.dadHatName, customizationSave.dadGlassesName);
                }
            }
        }

        /// <summary>
        /// Spawns a default skinned character for id 0 as a baby at the current crib, otherwise as
        /// a daddy at a random daddy spawn. The photonIds layout is [0] main view, [1] IK view, [2]
        /// local id, [3] commands view, and the team is always passed as 0.
        /// </summary>
        [PunRPC]
        void SpawnCharacter(int[] photonIds, int id, Player player)
        {
            Transform spawn = null;
            if (GamePrefabs.instance == null)
            {
                Debug.LogError("A game prefab instance is required for characters.");
                return;
            }
            if (Map.instance == null)
            {
                Debug.LogError("A map instance is required for characters to spawn");
                return;
            }
            if (id == 0)
            {
                spawn = Map.instance.GetCribSpawn(Map.instance.GetCribID()).spawnPosition;
            }
            else
            {
                spawn = Map.instance.GetRandomDaddySpawn();
            }
            if (id == 0)
            {
                Baby thing = Instantiate<Character>(GamePrefabs.instance.baby, spawn.transform.position, spawn.transform.rotation) as Baby;
                thing.SpawnSkins("OG Baby", string.Empty, string.Empty, 0.11f);
                thing.gameObject.SetActive(true);
                thing.enabled = true;
                thing.GetComponent<PhotonView>().ViewID = photonIds[0];
                thing.commandsView.ViewID = photonIds[3];
                thing.SetPlayerInfo("Player");
                thing.SetPlayerId(photonIds[2], 0);
                thing.iKController.phoView.ViewID = photonIds[1];
            }
            else
            {
                Daddy thing = Instantiate<Character>(GamePrefabs.instance.daddy, spawn.transform.position, spawn.transform.rotation) as Daddy;
                thing.SpawnSkins("OG Daddy", string.Empty, string.Empty, 0.11f);
                thing.gameObject.SetActive(true);
                thing.enabled = true;
                thing.GetComponent<PhotonView>().ViewID = photonIds[0];
                thing.commandsView.ViewID = photonIds[3];
                thing.SetPlayerInfo("Player");
                thing.SetPlayerId(photonIds[2], 0);
                thing.iKController.phoView.ViewID = photonIds[1];
            }

        }

        /// <summary>
        /// Allocates three view ids on this client and packs the local party index into slot 2, the
        /// same layout SpawnBabyRPC reads. With developer mode off, the RPC goes to the master
        /// client only; with it on, every client runs it.
        /// </summary>
        public void SpawnBaby(int team, int localId, string SkinName, string HatName, string GlassesName, bool isBot = false)
        {
            // Only the crib id is sent, and each receiver looks up the spawn transform itself.
            int cribId = Map.instance.GetCribID();
            int[] photonIds = new int[]
            {
                PhotonNetwork.AllocateViewID(false),
                PhotonNetwork.AllocateViewID(false),
                localId,
                PhotonNetwork.AllocateViewID(false),
            };
            if (DeveloperMode.IsOn)
            {
                photonView.RPC("SpawnBabyRPC", RpcTarget.All, PhotonNetwork.LocalPlayer, cribId, photonIds, string.Empty, team, isBot, SkinName, HatName, GlassesName);
            }
            else
            {
                photonView.RPC("SpawnBabyRPC", RpcTarget.MasterClient, PhotonNetwork.LocalPlayer, cribId, photonIds, string.Empty, team, isBot, SkinName, HatName, GlassesName);
            }
        }

        /// <summary>
        /// Builds the baby for the sending player. photonIds[2] selects which per-slot skin-color
        /// property to read, and that property must hold a boxed float, since the unboxing cast
        /// fails otherwise.
        /// </summary>
        [PunRPC]
        public void SpawnBabyRPC(Player player, int cribId, int[] photonIds, string playerName, int team, bool isBot, string SkinName, string HatName, string GlassesName)
        {
            Transform transform = Map.instance.GetCribSpawn(cribId).spawnPosition;
            Baby baby = Instantiate(GamePrefabs.instance.baby, transform.position, transform.rotation).GetComponent<Baby>();

            baby.CacheSkinInfo(SkinName, HatName, GlassesName, isBot);

            float skinColor = (float)NetworkPlayers.GetPlayerProperty(player, NetworkPlayers.PlayerProperties.BabySkinColor[photonIds[2]]);
            baby.SpawnSkins(SkinName, HatName, GlassesName, skinColor);

            baby.gameObject.SetActive(true);
            baby.enabled = true;
            baby.GetComponent<PhotonView>().ViewID = photonIds[0];
            baby.commandsView.ViewID = photonIds[3];
            baby.SetPlayerInfo(playerName);
            baby.SetPlayerId(photonIds[2], team);
            baby.iKController.phoView.ViewID = photonIds[1];
        }

        /// <summary>
        /// Unlike SpawnBaby, the random spawn point is chosen here on the sender and shipped as
        /// position and rotation, so every receiver places the daddy at the same point.
        /// </summary>
        public void SpawnDaddy(int team, int localId, string SkinName, string HatName, string GlassesName, bool isBot = false)
        {
            Transform transform = Map.instance.GetRandomDaddySpawn();
            int[] photonIds = new int[]
            {
                PhotonNetwork.AllocateViewID(false),
                PhotonNetwork.AllocateViewID(false),
                localId,
                PhotonNetwork.AllocateViewID(false),
            };
            if (DeveloperMode.IsOn)
            {
                photonView.RPC("SpawnDaddyRPC", RpcTarget.All, PhotonNetwork.LocalPlayer, transform.position, transform.rotation, photonIds, string.Empty, team, isBot, SkinName, HatName, GlassesName);
            }
            else
            {
                photonView.RPC("SpawnDaddyRPC", RpcTarget.MasterClient, PhotonNetwork.LocalPlayer, transform.position, transform.rotation, photonIds, string.Empty, team, isBot, SkinName, HatName, GlassesName);
            }
        }

        /// <summary>
        /// Mirrors SpawnBabyRPC for daddies, but uses the position and rotation passed in, and
        /// reads skin color from the daddy per-slot property chosen by photonIds[2].
        /// </summary>
        [PunRPC]
        public void SpawnDaddyRPC(Player player, Vector3 position, Quaternion rotation, int[] photonIds, string playerName, int team, bool isBot, string SkinName, string HatName, string GlassesName)
        {
            Daddy daddy = Instantiate(GamePrefabs.instance.daddy, position, rotation).GetComponent<Daddy>();
            daddy.CacheSkinInfo(SkinName, HatName, GlassesName, isBot);

            float skinColor = (float)NetworkPlayers.GetPlayerProperty(player, NetworkPlayers.PlayerProperties.DaddySkinColor[photonIds[2]]);
            daddy.SpawnSkins(SkinName, HatName, GlassesName, skinColor);

            daddy.gameObject.SetActive(true);
            daddy.enabled = true;
            daddy.GetComponent<PhotonView>().ViewID = photonIds[0];
            daddy.commandsView.ViewID = photonIds[3];
            daddy.SetPlayerInfo(playerName);
            daddy.SetPlayerId(photonIds[2], team);
            daddy.iKController.phoView.ViewID = photonIds[1];
        }
        #endregion

        /// <summary>
        /// Runs after each character starts and sets its health from the bonus options, with babies
        /// taking BabyHealth and every other type taking DaddyHealth.
        /// </summary>
        protected virtual void HandleCharacter(Character c)
        {
            if (c.characterType == CharacterType.Baby)
            {
                c.SetHealth(gamemodeSettingsCreatedWith.BonusGameOptions.BabyHealth);
            }
            else
            {
                c.SetHealth(gamemodeSettingsCreatedWith.BonusGameOptions.DaddyHealth);
            }
        }

        /// <summary>
        /// Hook run on each client right after its characters are spawned in BeginGame.
        /// </summary>
        protected virtual void OnGameLoaded()
        {
        }

        /// <summary>
        /// Takes the fire pool down with the mode, since the pool is created for the match in
        /// InitializeGameMode_JSON.
        /// </summary>
        private void OnDestroy()
        {
            Debug.Log("DESTROYED GAMEMODE!");
            if (FirePool.instance != null)
            {
                DestroyImmediate(FirePool.instance.gameObject);
            }
        }

        public GamemodeSettings_JSON GetGameSettings()
        {
            return gamemodeSettingsCreatedWith;
        }

        /// <summary>
        /// Static read of the last value Update computed; false when no mode exists.
        /// </summary>
        public static bool AlmostOver
        {
            get
            {
                if(instance == null)
                {
                    return false;
                }
                return instance.almostOver;
            }
        }

        /// <summary>
        /// After GameOver is set, nothing here runs. GameOver is only set where a game-over event
        /// is sent, so clients that merely receive the event keep advancing the timer.
        /// </summary>
        protected virtual void Update()
        {
            if (GameOver)
            {
                return;
            }
            // Refreshed each frame while in game, so AlmostOver reflects the subclass's
            // GetAlmostOver result.
            if(InGame)
            {
                almostOver = GetAlmostOver();
            }


            if (_State == State.WaitingForPlayersToLoad)
            {
                waiting_for_load_timer += Time.deltaTime;
            }
            if (PhotonNetwork.IsMasterClient)
            {
                if (_State == State.WaitingForPlayersToLoad)
                {
                    // Developer mode starts at once. Otherwise the match starts when all players
                    // are loaded and at least 3 seconds have passed, or after 30 seconds
                    // regardless. The RPC moves the state to InGame, which ends this branch.
                    if (DeveloperMode.IsOn || (NetworkPlayers.AllPlayersLoaded() && waiting_for_load_timer >= MINIMUM_WAIT_FOR_LOAD_TIME))
                    {
                        photonView.RPC("BeginGame", RpcTarget.All);
                    }
                    else if(waiting_for_load_timer >= MAX_WAIT_FOR_LOAD_TIME)
                    {
                        photonView.RPC("BeginGame", RpcTarget.All);
                    }
                }
                else if (_State == State.InGame && !GameOver)
                {
                    // The winner checks run every frame, but a timeout is checked first and takes
                    // precedence over a win found in the same frame. Both send paths stop
                    // repeating through the GameOver flag.
                    int winner = -1;
                    Photon.Realtime.Player ffaWinner = null;
                    if (Settings.Options.IsFreeForAll)
                    {
                        ffaWinner = CheckForFreeForAllWinner(out winner);
                    }
                    else
                    {
                        winner = CheckForWinner();
                    }
                    if (GetTimeRemaining() <= 0f)
                    {
                        if (Settings.Options.IsFreeForAll)
                        {
                            Debug.LogError("Timeout free for all winner.");
                            ffaWinner = GetFreeForAllTimeoutWinner(out winner);
                            // The timeout winner replaces whatever the win check found this frame.
                            SendFreeForAllGameoverEvent(ffaWinner, winner);
                        }
                        else
                        {
                            Debug.LogError("Timeout winner.");
                            SendGameoverEvent(GetTimeoutWinner());
                        }
                    }
                    else if (winner != -1)
                    {
                        if (Settings.Options.IsFreeForAll)
                        {
                            Debug.LogError("Free for all winner.");
                            SendFreeForAllGameoverEvent(ffaWinner, winner);
                        }
                        else
                        {
                            Debug.LogError("Win condition winner: " + winner);
                            SendGameoverEvent(winner);
                        }
                    }
                }
            }

            // Advances locally each frame. On clients reading the view, OnPhotonSerializeView
            // replaces this value with the writer's, and the remaining time is recomputed from it.
            gamemodeTimer += Time.deltaTime;
            timeRemaining = timeLimit - gamemodeTimer;
            UpdateGameTimeString();
        }

        /// <summary>
        /// Raises the team game-over event reliably to every client, the sender included; the
        /// GameOver flag keeps it to one send.
        /// </summary>
        protected void SendGameoverEvent(int winningTeamId)
        {
            if (GameOver)
            {
                return;
            }
            GameOver = true;
            object[] data = new object[] { winningTeamId };

            RaiseEventOptions eventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.All };
            PhotonNetwork.RaiseEvent(PhotonEvents.TEAM_GAME_OVER, data, eventOptions, SendOptions.SendReliable);
        }

        /// <summary>
        /// The payload is {-1, winning Player, winner's local party index}. OnEvent reads slot 0 as
        /// the id it passes to SaveGameStats, so free-for-all stats receive -1.
        /// </summary>
        protected void SendFreeForAllGameoverEvent(Photon.Realtime.Player winner, int winnerLocalId)
        {
            if (GameOver)
            {
                return;
            }
            GameOver = true;

            int winnerTeam = -1;
            object[] data = new object[] { winnerTeam, winner, winnerLocalId };

            RaiseEventOptions eventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.All };
            PhotonNetwork.RaiseEvent(PhotonEvents.FFA_GAME_OVER, data, eventOptions, SendOptions.SendReliable);
        }

        /// <summary>
        /// Sets the state to the 'end game' state and saves the results
        /// </summary>
        public virtual void OnEvent(EventData eventData)
        {
            // Once in Gameover, later events are ignored, so wins and stats are saved only once
            // per match on each client.
            if (_State == State.Gameover)
            {
                return;
            }

            if (eventData.Code == PhotonEvents.TEAM_GAME_OVER)
            {
                _State = State.Gameover;

                // Slot 0 of the payload is the winning team id written by SendGameoverEvent.
                int winningTeamId = (int)(((object[])eventData.CustomData)[0]);

                SaveTeamWinners(winningTeamId);
                SaveGameStats(winningTeamId);
            }
            else if (eventData.Code == PhotonEvents.FFA_GAME_OVER)
            {
                _State = State.Gameover;

                object[] args = (object[])eventData.CustomData;

                int winnerId = (int)args[0];
                Player winner = (Player)args[1];
                int winnerLocalId = (int)args[2];

                Debug.Log("Recieved ffa game over event: " + winner.UserId + ", local id: " + winnerLocalId);

                SaveFreeForAllWinner(winner, winnerLocalId);
                SaveGameStats(winnerId);
            }
        }

        /// <summary>
        /// Returns the configured limit in minutes, not the seconds used by timeLimit.
        /// </summary>
        public int TotalMinutes()
        {
            return gamemodeSettingsCreatedWith.Options.TimeLimit;
        }

        public static CameraMode_ArrowSelection.GamemodeCameraOptions AllowedCameraMode
        {
            get
            {
                // Unity's bool check on the instance is also false for a destroyed object, so the
                // fallback of All applies then as well.
                if(instance)
                {
                    return instance.gamemodeSettingsCreatedWith.Options.camera;
                }
                return CameraMode_ArrowSelection.GamemodeCameraOptions.All;
            }
        }

        /// <summary>
        /// Override to initialize gamemodes. Call base FIRST to do shared initialization
        /// </summary>
        public virtual void InitializeGameMode_JSON(GamemodeSettings_JSON gamemode)
        {
            // Settings are stored first because later steps in this method, and subclasses calling
            // base first, read them through Settings.
            gamemodeSettingsCreatedWith = gamemode;
            
            timeLimit = gamemode.Options.TimeLimit;

            Debug.Log("TIME LIMIT: " + timeLimit);

            // The limit arrives in minutes and is kept in seconds, so 10 becomes 600. A limit of 0
            // means no limit and uses float.MaxValue, which GetTimeRemainingString shows as
            // "infinite".
            if (gamemode.Options.TimeLimit != 0)
            {
                timeRemaining = timeLimit = gamemode.Options.TimeLimit * 60f;
            }
            else
            {
                timeRemaining = timeLimit = float.MaxValue;
            }

            // Fog is disallowed only when this mode is a DaddysNightmare.
            allowFog = this is DaddysNightmare ? false : true;

            // Only the master creates the networked fire pool, so the room gets one pool, not one
            // per client.
            if (PhotonNetwork.IsMasterClient)
            {
                PhotonNetwork.Instantiate("FIRE_POOL", Vector3.zero, Quaternion.identity, 0);
            }

            Map.instance.LoadWeather(gamemode.MapOptions.weather);
            Map.instance.LoadTimeOfDay(gamemode.MapOptions.timeOfDay);

            // Gathers each stat any team tracks, without duplicates, so each stat is reset once
            // for all players before play.
            List<ProfileSave.StatId> toReset = new List<ProfileSave.StatId>();

            for(int i = 0; i < Settings.teams.Count; i++)
            {
                for(int j = 0; j < Settings.teams[i].toTrack.Count; j++)
                {
                    ProfileSave.StatId stat = Settings.teams[i].toTrack[j];
                    if(!toReset.Contains(stat))
                    {
                        toReset.Add(stat);
                    }
                }
            }

            for(int i = 0; i < toReset.Count; i++)
            {
                NetworkPlayers.ResetStatForAll(toReset[i]);
            }
        }

        /// <summary>
        /// Rebuilds the strings only when the clock's hour or minute changes. Because the clock
        /// minute is the timer's seconds, that is about once per timer second, and the
        /// remaining-time string is refreshed on the same change.
        /// </summary>
        private void UpdateGameTimeString()
        {
            int hoursTime = GetGameHours();
            int minutesTime = GetGameMinutes();
            if(hoursTime != prevHours || minutesTime != prevMinutes)
            {
                prevMinutes = minutesTime;
                prevHours = hoursTime;

                if (hoursTime < 10)
                {
                    gameTimeString = zero + hoursTime.ToString() + semicolon;
                }
                else
                {
                    gameTimeString = hoursTime.ToString() + semicolon;
                }
                if (minutesTime < 10)
                {
                    gameTimeString = gameTimeString + zero + minutesTime.ToString();
                }
                else
                {
                    gameTimeString += minutesTime.ToString();
                }
                                               
                // Splits seconds into minutes and seconds, so 125.7 gives 2 and 5 and then
                // "02:05". Negative time clamps to "00:00", and seconds stay within 0–59.
                int minutesRemaining = (int)(timeRemaining / 60f);
                int secondsRemaining = (int)(timeRemaining % 60f); 
                minutesRemaining = Mathf.Clamp(minutesRemaining, 0, 1000000);
                secondsRemaining = Mathf.Clamp(secondsRemaining, 0, 59);
                if (minutesRemaining < 10)
                {
                    timeRemainingString = zero + minutesRemaining.ToString() + semicolon;
                }
                else
                {
                    timeRemainingString = minutesRemaining.ToString() + semicolon;
                }
                if (secondsRemaining < 10)
                {
                    timeRemainingString = timeRemainingString + zero + secondsRemaining.ToString();
                }
                else
                {
                    timeRemainingString += secondsRemaining.ToString();
                }
            }
        }

        #region GetSet
        public float GetGameTime()
        {
            return gamemodeTimer;
        }

        /// <summary>
        /// Each 60 timer seconds is one clock hour, counted from 12. For a timer of 150, hours is
        /// 2, and (12 + 2) % 12 gives 2. At 720, (12 + 12) % 12 is 0, which is shown as 12.
        /// </summary>
        public int GetGameHours()
        {
            int hours = (int)(gamemodeTimer / 60);
            if (hours == 0)
            {
                hours = gameStartTimeReal;
            }
            else
            {
                hours = (gameStartTimeReal + hours) % 12;
                if (hours == 0)
                {
                    hours = 12;
                }
            }
            return hours;
        }

        /// <summary>
        /// Clock minutes are the timer's seconds within the current 60, so 75.4 reads as minute 15
        /// and the display shows "01:15".
        /// </summary>
        public int GetGameMinutes()
        {
            return (int)(gamemodeTimer % 60);
        }

        public float GetGameMinutesFloat()
        {
            return (float)(gamemodeTimer % 60);
        }

        /// <summary>
        /// Subclass hook. A non-null Player with a local index marks a free-for-all winner; the
        /// base reports no winner through localId -1.
        /// </summary>
        protected virtual Player CheckForFreeForAllWinner(out int localId)
        {
            localId = -1;
            return null;
        }

        /// <summary>
        /// Subclass hook returning the winning team id, or -1 while nobody has won.
        /// </summary>
        protected virtual int CheckForWinner()
        {
            return -1;
        }

        /// <summary>
        /// Subclass hook for the team given the win when time runs out.
        /// </summary>
        protected virtual int GetTimeoutWinner()
        {
            return -1;
        }

        protected virtual Player GetFreeForAllTimeoutWinner(out int localId)
        {
            localId = -1;
            return null;
        }

        public float GetTimeRemaining()
        {
            return timeRemaining;
        }

        public void SetTimeRemaining(float time)
        {
            timeRemaining = time;
        }

        public bool OneMinuteRemaining()
        {
            return timeRemaining <= 60f;
        }

        string inf_s = "infinite";
        public string GetGameTimeString()
        {
            return gameTimeString;
        }
        public string GetTimeRemainingString()
        {
            // A limit of float.MaxValue is the no-limit marker set in InitializeGameMode_JSON.
            if(timeLimit == float.MaxValue)
            {
                return inf_s;
            }
            return timeRemainingString;
        }

        public bool AllBabiesDead()
        {
            return false;
        }

        public bool AllowBabyRespawns
        {
            get
            {
                return gamemodeSettingsCreatedWith.Options.AllowBabyRespawns;
            }
        }
        #endregion

        public bool AllowDaddyRespawns
        {
            get
            {
                return gamemodeSettingsCreatedWith.Options.AllowDaddyRespawns;
            }
        }

        #endregion


        /// <summary>
        /// Override and call this if necessary
        /// </summary>
        /// <param name="otherPlayer"></param>
        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            base.OnPlayerLeftRoom(otherPlayer);

            int numTeamsWithPlayers = 0;
            Player[] players = PhotonNetwork.PlayerList;

            for (int i = 0; i < Settings.teams.Count; i++)
            {
                int numPlayersInTeam = 0;
                for (int j = 0; j < players.Length; j++)
                {
                    int partySize = NetworkPlayers.GetPlayersPartySize(players[j]);
                    for (int k = 0; k < partySize; k++)
                    {
                        // One matching party member is enough to mark the team populated, so both
                        // loops stop early.
                        if (NetworkPlayers.GetPlayersTeam(players[j], k) == i)
                        {
                            numPlayersInTeam++;
                            break;
                        }
                    }
                    if (numPlayersInTeam > 0)
                    {
                        break;
                    }
                }

                if (numPlayersInTeam > 0)
                {
                    numTeamsWithPlayers++;
                }
            }

            if (numTeamsWithPlayers < 2)
            {
                Debug.LogError("SETTING TO ONE MINUTE REMAINING");
                if (timeLimit == float.MaxValue)
                {
                    timeLimit = gamemodeTimer + 60f;
                }
                else
                {
                    gamemodeTimer = timeLimit - 60f;
                }
            }
        }

        /// <summary>
        /// The mode must be network-instantiated with the settings JSON string as the first
        /// instantiation datum. Every client then builds the same settings and initializes from
        /// them.
        /// </summary>
        public void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            object[] instantiationData = info.photonView.InstantiationData;

            GamemodeSettings_JSON gamemodeSettings = 
                JsonUtility.FromJson<GamemodeSettings_JSON>((string)instantiationData[0]);

            InitializeGameMode_JSON(gamemodeSettings);
            gameObject.name = gamemodeSettings.GamemodeName + "(Gamemode.cs)";
        }

        /// <summary>
        /// Only the match timer is synchronized. Readers take the writer's value, and time
        /// remaining and clock strings are derived from it locally in Update.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(GamemodeTimer);
            }
            else if (stream.IsReading)
            {
                GamemodeTimer = (float)stream.ReceiveNext();
            }
        }

        /// <summary>
        /// Ignores zero and negative amounts, then scores them as the mayhem-points stat.
        /// </summary>
        public static void ScorePointPartyPoints(Character c, int points, string message)
        {
            if(points < 1)
            {
                return;
            }
            ScoreStatPoints(ProfileSave.StatId.MAYHEM_POINTS, c, points, message);
        }

        /// <summary>
        /// Points count only for a character this client owns, when the stat is tracked by that
        /// character's team and the character has a HUD. The amount is added to the per-party-slot
        /// stat held by NetworkPlayers and shown on the HUD. c.Team must be a valid index into the
        /// settings' team list.
        /// </summary>
        public static void ScoreStatPoints(ProfileSave.StatId stat, Character c, int points, string message)
        {
            if(instance == null)
            {
                Debug.Log("Points not awarded. Gamemode instance is null");
                return;
            }
            if(c == null)
            {
                return;
            }
            if(!c.phoView.IsMine)
            {
                return;
            }
            if(!instance.Settings.teams[c.Team].toTrack.Contains(stat))
            {
                return;
            }
            if(c.PlayerHUD == null)
            {
                return;
            }
            int currentFromLocals = NetworkPlayers.GetLocalPlayerStat(stat, c.playerId);
            currentFromLocals += points;

            NetworkPlayers.SetLocalPlayerStat(stat, c.playerId, currentFromLocals);

            c.PlayerHUD.DisplayScoredPoints(points, message);
        }

        /// <summary>
        /// Gives one baby or daddy win to each local party member whose team won, chosen by that
        /// team's type. winsSaved stops a second award.
        /// </summary>
        private void SaveTeamWinners(int winningTeamId)
        {
            if(winsSaved)
            {
                return;
            }

            for(int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                PartyMember member = PartyManager.instance.PartyMembers[i];
                int teamId = NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, i);
                if(winningTeamId == teamId)
                {
                    if(Settings.teams[teamId].type == Team.TeamType.Baby)
                    {
                        member.GameSaveData.profileSave.AddToStat(member, ProfileSave.StatId.Baby_Wins, 1);
                    }
                    else if(Settings.teams[teamId].type == Team.TeamType.Daddy)
                    {
                        member.GameSaveData.profileSave.AddToStat(member, ProfileSave.StatId.Daddy_Wins, 1);
                    }
                }
            }

            winsSaved = true;
        }

        /// <summary>
        /// Runs the award only on the winning player's own client, and only for the party member at
        /// the winner's local index.
        /// </summary>
        private void SaveFreeForAllWinner(Player winner, int localId)
        {
            if(winsSaved)
            {
                return;
            }
            if(winner != PhotonNetwork.LocalPlayer)
            {
                return;
            }

            for(int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                if(i == localId)
                {
                    PartyMember member = PartyManager.instance.PartyMembers[i];
                    int teamId = NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, i);
                    if (Settings.teams[teamId].type == Team.TeamType.Baby)
                    {
                        member.GameSaveData.profileSave.AddToStat(member, ProfileSave.StatId.Baby_Wins, 1);
                    }
                    else if (Settings.teams[teamId].type == Team.TeamType.Daddy)
                    {
                        member.GameSaveData.profileSave.AddToStat(member, ProfileSave.StatId.Daddy_Wins, 1);
                    }
                    break;
                }
            }

            winsSaved = true;
        }

        /// <summary>
        /// Adds each stat the member's team tracked this match to the member's profile, then saves.
        /// It runs for every local party member whether or not they won.
        /// </summary>
        protected virtual void SaveGameStats(int winnerId)
        {
            for(int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                PartyMember member = PartyManager.instance.PartyMembers[i];

                int teamId = NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, i);
                List<ProfileSave.StatId> toTrack = Settings.teams[teamId].toTrack;

                for (int j = 0; j < toTrack.Count; j++)
                {
                    ProfileSave.StatId stat = toTrack[j];
                    int amount = NetworkPlayers.GetLocalPlayerStat(stat, i);
                    member.GameSaveData.profileSave.AddToStat(member, stat, amount);
                }

                member.SaveGame();
            }
        }

        private void QuitGame()
        {
            // Only records the state; Update's load and win logic does nothing further once the
            // state is neither waiting nor in game.
            _State = State.QuitGame;
        }

        /// <summary>
        /// Subclasses may override; the base treats the last 60 seconds as almost over.
        /// </summary>
        protected virtual bool GetAlmostOver()
        {
            return timeRemaining <= 60f;
        }
    }
}
