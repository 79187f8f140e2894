/*
 * Drives one player's on-screen HUD. A static four-slot registry creates and hands out one HUD per
 * local player. Set binds a HUD to a Character: it points the canvases at that character's UI
 * camera, shows the baby or daddy panels and starts a fade-out from black. After that, Update
 * polls the bound character each frame for the tab menu, death, respawn timer, game clock, fade,
 * reticle and tooltips. Photon events and room callbacks show game-over and disconnect messages.
 * Other characters get stat panels both when Set runs and through a static post-start event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FIMSpace.Jiggling;
using System;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using Homebrew;
using Michsky.UI.Zone;
using WELVEREN;

namespace WELVEREN {
	public class CharacterUI: MonoBehaviourPunCallbacks, IOnEventCallback {

		/// <summary>
		/// Set hands each entry the bound character.
		/// </summary>
		public List<BabyLiquidUIStat> babyLiquidUIStats = new List<BabyLiquidUIStat>();

		/// <summary>
		/// Indexed by local player id, so CreateUI and GetActiveUI accept ids 0 to 3; any other id
		/// throws an index exception.
		/// </summary>
		static CharacterUI[] playerHUDS = new CharacterUI[4];
		static string PlayerCanvas_Path = "HUD/PlayerHUD/PlayerHUD";
		/// <summary>
		/// Loads the HUD prefab from Resources, instantiates it under the player-objects root with
		/// its local layout kept, and records it for localId. An existing HUD for the same id is
		/// destroyed immediately rather than at frame end, so the old and new HUD never coexist in
		/// the hierarchy.
		/// </summary>
		public static CharacterUI CreateUI(int localId) {
			if (playerHUDS[localId] != null) {
				DestroyImmediate(playerHUDS[localId].gameObject);
			}
			CharacterUI ui = GameObject.Instantiate(Resources.Load<CharacterUI>(PlayerCanvas_Path)).GetComponent<CharacterUI>();
			ui.transform.SetParent(HierarchyManager.PlayerObjects, false);
			playerHUDS[localId] = ui;
			return ui;
		}
		/// <summary>
		/// Returns null if no HUD has been created for that id yet.
		/// </summary>
		public static CharacterUI GetActiveUI(int localId) {
			return playerHUDS[localId];
		}

		[SerializeField, Foldout("Pause Menu")] Pause_Menu pauseMenu;
		public Pause_Menu PauseMenu { get { return pauseMenu; } }


		[Foldout("Networking")] public PingDisplay pingDisplay;
		[SerializeField, Foldout("Debug")] Character myCharacter;
		public Character Character => myCharacter;
		
        [Serializable]
        public class Gestures {
			public SlideGesture slideGesture;
        }

        [Foldout("Buffs"), SerializeField] BuffHUD buffHUD;
		public BuffHUD BuffHUD => buffHUD;

		[Foldout("Setup")] Text objectText;
		[Foldout("Setup")] Text actionText;
		[Foldout("Setup")] GameObject controlIcon;
		public Quit_Messages disconnectMessages;
		
        [Serializable]
        public class ItemSelector {

			public Image backgroundToHighlight;
			public RectTransform itemSelectorObject;
			public RectTransform itemSelectorCenter;
			public RectTransform itemSelectorCorner;
			public Button[] slotButtons;
			public Image[] slotImages;
			public Image[] slotItemImages;
			public Animator[] slotAnimator;
			public Text[] slotItemAmmo;
			public FJiggling_Active[] slotJiggle;
			public GameObject cur;
			public Text curHeldName;
			public Image curHeldImage;
			public Color selectedColor;
			public Color startCol;
			public Color highlightedColor;
			/// <summary>
			/// Starts at -1, which lies outside any slot index.
			/// </summary>
			public int curSelected = -1;
			public bool active;
        }
        public Image fadeScreen;

		[SerializeField, Foldout("Canvases")] private Canvas hudCanvas;
		public RectTransform CanvasRect => hudCanvasRect;
		[SerializeField, Foldout("Canvases")] private RectTransform hudCanvasRect;
		[SerializeField, Foldout("Canvases")] private CanvasScaler hudCanvasScaler;
        [SerializeField, Foldout("Canvases")] private Canvas menuCanvas;
        [SerializeField, Foldout("Canvases")] private RectTransform menuCanvasRect;
        [SerializeField, Foldout("Canvases")] private CanvasScaler menuCanvasScaler;

        public GameObject reticle;
        public Image circleLoadReticle;
        public MessageDisplay bigMessageText;
        public MessageDisplay smallMessageText;
        public Text smallText;
        public Image choreObjectImage;
        public Text experience;
        public TextMeshProUGUI itemText;
        public OnScreenMouse fakeMouse;
        public RectTransform itemUIParent;
        public RectTransform vehicleUIParent;
        public SkinnedMeshRenderer[] babyHeadMeshes;
        public Transform mainCharacterUI;
        [Foldout("Baby UI")] public Transform babyStuff;
        [Foldout("Daddy UI")] public Transform daddyStuff;
        public CountdownScreen countdownScreen;
        public SpineGraphicUI spineUI;
        public DadWatchNotificationManager notificationManager;
        public Text gameClock;
        [Foldout("Daddy UI")] public DpadInventoryUI dadInventoryUI;
        [Foldout("Baby UI")] public DpadInventoryUI babyInventory;
        [Foldout("Baby UI")] public Animator babyInventoryAnimator;
        [Foldout("Daddy UI")] public HeartRestartGame heartRestartGame;
        [Foldout("Setup")] public BreakFreeMinigame breakFreeMiniGame;
        public TMP_InputField chatInputField;
        public GameObject helpInfo;
        public CrowdControlUI crowdControlUI;
        public Gestures gestures;
        public ChatWindow chatWindow;
        public TextMeshProUGUI gameTime;
        public HeartBPM heartBPM;
        public OnScreenControls onScreenControls;
        public Popup popup;
        public Interactions interactions;
        /// <summary>
        /// Cached from the bound character in Set and passed to the ping display every frame.
        /// </summary>
        GameSaveData saveData;




        /// <summary>
        /// Catches characters that finish their post-start after this HUD exists. Characters
        /// already active are covered by CreateInitialStatHuds in Set.
        /// </summary>
        void Start() {
            WELVEREN.Character.onCharacterPostStart += CreateStatHUD;
        }
        /// <summary>
        /// The event is static, so without this removal it would keep calling into a destroyed HUD.
        /// </summary>
        void OnDestroy() {
            WELVEREN.Character.onCharacterPostStart -= CreateStatHUD;
        }

        public void SetBabyInventoryAnimationState(int slot)
        {
            // Only baby characters drive the inventory animator, so for a daddy the call does
            // nothing. It needs a bound character because myCharacter is dereferenced.
            if(myCharacter.characterType == CharacterType.Baby)
                babyInventoryAnimator.SetInteger("Slot",slot);
        }

        /// <summary>
        /// Unbinds the character and clears both inventory panels and the item and vehicle UI
        /// parented under itemUIParent. It also returns the clock state to NONE, so the one-minute
        /// warning can fire again in the next match.
        /// </summary>
        public void Reset() {
            myCharacter = null;
            dadInventoryUI.Reset();
            babyInventory.Reset();

            // Destroy is deferred to the end of the frame, so childCount stays fixed while the
            // loop walks every index.
            if (itemUIParent.transform.childCount > 0) {
                for(int i = 0; i < itemUIParent.transform.childCount; i++)
				Destroy(itemUIParent.transform.GetChild(i).gameObject);
            }
            SetClockState(ClockState.NONE);
        }

        /// <summary>
        /// Set must run before Update does anything, because Update returns early while no
        /// character is bound.
        /// </summary>
        public void Set(Character myCharacter) {
            // Reset runs first so leftovers from a previously bound character are cleared before
            // the new one is wired in.
            Reset();
            crowdControlUI.SetUp(myCharacter);
            this.myCharacter = myCharacter;
			// Both canvases render through the character's UI camera, 0.2 units in front of it.
			// The HUD canvas gets sorting order -1, so canvases with a higher order draw over it.
			hudCanvas.sortingOrder = -1;
			hudCanvas.renderMode = menuCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            hudCanvas.worldCamera = menuCanvas.worldCamera = myCharacter.cameras.UICam;
            hudCanvas.planeDistance = menuCanvas.planeDistance = 0.2f;

            for(int i = 0; i < babyLiquidUIStats.Count; i++) {
                babyLiquidUIStats[i].SetCharacter(myCharacter);
            }

            if (myCharacter.characterType == CharacterType.Baby) {
                babyStuff.gameObject.SetActive(true);
                daddyStuff.gameObject.SetActive(false);
            } else {
                babyStuff.gameObject.SetActive(false);
                daddyStuff.gameObject.SetActive(true);
            }

            mainCharacterUI.gameObject.SetActive(true);
            InitGestures();
            if (fakeMouse) {
                fakeMouse.Set(myCharacter);
            }
            saveData = myCharacter.GetLinkedSaveData();
            // Starts the screen fully black and fades it out. When the fade finishes, HandleFade
            // shows the intro message.
            FadeScreen(FadeState.FadeOut);

            // Builds stat panels for characters that were already active before this HUD was
            // bound.
            CreateInitialStatHuds();
        }

		/// <summary>
		/// Only the two game-over codes are acted on; other events fall through. In team mode the
		/// payload is an object array whose first element is the winning team number, which is
		/// compared with this character's team.
		/// </summary>
		public void OnEvent(EventData eventData) {
            if (eventData.Code == PhotonEvents.TEAM_GAME_OVER)
            {
                if ((int)((object[])eventData.CustomData)[0] == myCharacter.Team)
                {
                    bigMessageText.DisplayMessage("Game Over");
                    smallMessageText.DisplayMessage("You Win!",.25f);
                }
                else
                {
                    bigMessageText.DisplayMessage("Game Over");
                    smallMessageText.DisplayMessage("You Lose.",.25f);
                }
                // Five seconds after the result appears, the screen fades back to black.
                StartCoroutine(WaitToFade());
            }
            else if (eventData.Code == PhotonEvents.FFA_GAME_OVER)
            {
                // In free-for-all, element 1 is the winning Player and element 2 an int compared
                // with this character's playerId, and both must match for a win. Every HUD on this
                // client shares PhotonNetwork.LocalPlayer, so the id check decides which local
                // character won.
                object[] data = (object[])eventData.CustomData;
                Player winner = (Player)data[1];
                int ffaTeamNum = (int)data[2];

                if (winner != PhotonNetwork.LocalPlayer || ffaTeamNum != myCharacter.playerId)
                {
                    bigMessageText.DisplayMessage("Game Over");
                    smallMessageText.DisplayMessage("You Lose.", .25f);
                }
                else
                {
                    bigMessageText.DisplayMessage("Game Over");
                    smallMessageText.DisplayMessage("You Win!", .25f);
                }
                StartCoroutine(WaitToFade());
            }
        }

		IEnumerator WaitToFade() {
			yield return new WaitForSeconds(5f);
            FadeScreen(FadeState.FadeIn);
		}

		/// <summary>
		/// Per-frame refresh, which does nothing until Set binds a character.
		/// </summary>
		void Update() {
			if (myCharacter == null) return;
			Update_BreakFreeMiniGame();
            // Tab toggles the tab menu only while the pause menu is closed. When it opens, input
            // is limited to this character's party member, so another local player cannot drive
            // it.
            if (TabMenu_Panels != null && !IsPaused && myCharacter.controls.Tab_Down) {
				if(TabMenu_Panels.IsOpen) {
					TabMenu_Panels.CloseMenu();
				}
				else {
					TabMenu_Panels.OpenMenu();
					TabMenu_Panels.OnlyAllowInputForPartyMember(myCharacter.LinkedPartyMember);
					tabMenu.OpenForPartyMember(myCharacter.LinkedPartyMember);
                }
            }

			if (myCharacter != null) {
				if(myCharacter.dead) {
					HandleDeath();
				}
				// The countdown text shows only during the last minute.
				if (GameMode.instance.OneMinuteRemaining()) {
					gameTime.gameObject.SetActive(true);
					gameTime.text = GameMode.instance.GetTimeRemainingString();
				}
				else {
					gameTime.gameObject.SetActive(false);
				}
				// The respawn panel is touched only when the game mode allows respawns for this
				// character's type. Otherwise it keeps whatever state it had.
				if(((GameMode.instance.AllowBabyRespawns && this.Character.characterType == CharacterType.Baby) || (GameMode.instance.AllowDaddyRespawns && this.Character.characterType == CharacterType.Daddy))) {
					if(myCharacter.respawnState == Character.RespawnState.Respawning && GameMode.InGame) {
						respawningStuff.gameObject.SetActive(true);
						respawnTimerText.text = myCharacter.RespawnTimeLeft.ToString();
					}
					else {
						respawningStuff.gameObject.SetActive(false);
					}
				}
				HandleFade();
				UpdateGameClock();
				// The reticle shows only when the character is detecting nothing and its held
				// item, if any, allows a reticle.
				reticle.SetActive(myCharacter.detection.GetDetectionState() == Detection.DetectionState.NODETECTING && AllowReticle());
                pingDisplay.DeterminePingStatus(saveData);
				// On-screen controls show for the locally owned character, and only if the first
				// party member's save has tooltips enabled. That one setting therefore governs
				// every local HUD.
				onScreenControls.gameObject.SetActive(myCharacter.phoView.IsMine && PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.showToolTips);
			}
		}

		private void Update_BreakFreeMiniGame()
		{
			// The break-free minigame is shown while another character is controlling or hugging
			// this one.
			breakFreeMiniGame.gameObject.SetActive(myCharacter.ControllingMe != null|| myCharacter.CharacterHuggingMe != null);
        }
		void HandleDetection() {
			if(myCharacter.detection.GetDetectionState() == Detection.DetectionState.NODETECTING) {
				objectText.text = string.Empty;
				actionText.text = string.Empty;
				controlIcon.SetActive(false);
			}
		}
		/// <summary>
		/// Switches to DISPLAY once when the last minute starts; the state check stops the warning
		/// message from repeating every frame. Without a game mode the state falls back to NONE,
		/// which leaves the clock object as it was.
		/// </summary>
		void UpdateGameClock() {
            if (GameMode.instance != null) {
                if (GameMode.instance.OneMinuteRemaining() && clockState != ClockState.DISPLAY) {
                    SetClockState(ClockState.DISPLAY);
                }
                gameClock.text = GameMode.instance.GetGameTimeString();
            }
            else {
                if(clockState != ClockState.NONE) {
                    SetClockState(ClockState.NONE);
                }
            }
        }

        /// <summary>
        /// Only DISPLAY has side effects: it shows the clock and a one-minute warning. NONE just
        /// records the state.
        /// </summary>
        void SetClockState(ClockState clockState) {
            this.clockState = clockState;
            if(clockState == ClockState.DISPLAY) {
                gameClock.gameObject.SetActive(true);
                smallMessageText.DisplayMessage("One minute remaining!");
            }
        }

		/// <summary>
		/// Fade-out starts its timer at -0.1. Because Mathf.Lerp clamps t, the screen stays fully
		/// opaque for a moment before clearing. Fade-in starts at 0. The animation itself runs in
		/// HandleFade, called from Update.
		/// </summary>
		public void FadeScreen(FadeState state) {
            fadeState = state;
            fadeTimer = -0.1f;
            if (state == FadeState.FadeOut) {
                fadeScreen.gameObject.SetActive(true);
            }
            else {
                fadeTimer = .0f;
                fadeScreen.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shared progress for both fade directions; a value above 1 ends the current fade.
        /// </summary>
        private float fadeTimer = 1f;
        /// <summary>
        /// Fade-out advances 0.2 per second. From -0.1 the screen stays black for 0.5 s, then alpha
        /// falls linearly to 0 over 5 s, about 5.5 s in total. At the end the image is hidden and
        /// the intro message is shown. Fade-in advances 1 per second and reaches full opacity after
        /// 1 s, leaving the black image active.
        /// </summary>
        void HandleFade() {
            if (fadeState == FadeState.FadeOut) {
                Color color = fadeScreen.color;
                fadeTimer += Time.deltaTime * 0.2f;
                color.a = Mathf.Lerp(1f, 0f, fadeTimer);
                fadeScreen.color = color;
                if (fadeTimer > 1f) {
                    fadeScreen.gameObject.SetActive(false);
                    fadeState = FadeState.NONE;
                    DisplayIntroMessage();
                }
            }
            else if (fadeState == FadeState.FadeIn) {
                Color color = fadeScreen.color;
                fadeTimer += Time.deltaTime;
                color.a = Mathf.Lerp(0f, 1f, fadeTimer);
                fadeScreen.color = color;
                if (fadeTimer > 1f) {
                    fadeState = FadeState.NONE;
                }
            }
        }

        /// <summary>
        /// Picks the intro text from the game mode settings by the character's type.
        /// </summary>
        void DisplayIntroMessage() {
            float time = GameMode.instance.TotalMinutes();
            if (myCharacter.characterType == CharacterType.Baby) {
                bigMessageText.DisplayMessage(GameMode.instance.Settings.BabyMessage);
            }
            else {
                bigMessageText.DisplayMessage(GameMode.instance.Settings.DaddyMessage);
            }
        }
        MessageStatus messageStatus = MessageStatus.NONE;
        float messageTime = 0f;
        FadeState fadeState = FadeState.NONE;

        /// <summary>
        /// FadeOut clears the black screen; FadeIn covers the screen with it.
        /// </summary>
        public enum FadeState { NONE, FadeOut, FadeIn }

        ClockState clockState = ClockState.NONE;


        public enum ClockState { NONE, DISPLAY }

        enum MessageStatus { NONE, FadeIn, Display, FadeOut }

        [Serializable]
        public class WorldCanvas {
			[Serializable]
			public class PlayerName {
				public Text player1Layer;
				public Text player2Layer;
				public Text player3Layer;
				public Text player4Layer;

				public void SetName(string name) {
				}
                public void SetLookTarget(int playerId, Character playerTransform) {
                }
                public void HideName() {
					player1Layer.enabled = false;
					player2Layer.enabled = false;
					player3Layer.enabled = false;
					player4Layer.enabled = false;
				}
				public void HideNameFromMe(int playerId) {

				}
            }

			public PlayerName playerName;

        }

        [Serializable]
        public class HeartBPM {
            public Animator heartScaler;
            public Text bpmText;

            /// <summary>
            /// Dividing by 60 gives beats per second. For example, 90 bpm displays "90" and plays
            /// the heart animation at speed 1.5, and 60 bpm plays it at speed 1.
            /// </summary>
            public void Set(float bpm) {
                bpmText.text = Mathf.FloorToInt(bpm).ToString();
                heartScaler.SetFloat("Speed", bpm / 60f);
            }
        }

        [Serializable]
        public class Interactions {
            public RectTransform holdProgress;
            public GameObject holdButtonSet;
            float holdRatio = 300f;

            /// <summary>
            /// Passes the percentage together with the fixed 300 ratio to the RectTransform
            /// progress call.
            /// </summary>
            public void SetHoldProgress(float percentage) {
                holdProgress.SetProgress(percentage, holdRatio);
            }
        }

        void InitGestures() {
            gestures.slideGesture.Init(myCharacter);
        }
        /// <summary>
        /// An item switch only happens from the NONE character state. It is sent as an RPC to all
        /// clients so each applies the same slot index.
        /// </summary>
        void ControllerButtonClick(int index) {
            if(myCharacter.characterState.GetState() == CharacterState.State.NONE) {
                myCharacter.phoView.RPC("SwitchItemRPC", RpcTarget.All, new object[] { index });
            }
        }
        public IEnumerator ChoreCompleted() {
            float timer = 0f;
            yield return new WaitForSeconds(1f);
            Color col = new Color(1f, 1f, 1f, 1f);
            while (timer < 1f) {
                timer += Time.deltaTime * .333f;
                col.a = 1f - timer;
                yield return null;
            }
        }

        /// <summary>
        /// Fill is amount divided by max, so 3 of 4 gives 0.75. max must be nonzero.
        /// </summary>
        public void SetCircleFill(float amount, float max) {
            circleLoadReticle.fillAmount = amount / max;
        }
        /// <summary>
        /// Runs the fade coroutine on the character rather than on this HUD. For example, 25 shows
        /// the text "+25XP".
        /// </summary>
        public void ShowPointGain(int xp) {
            myCharacter.StartCoroutine(experience.Fade("+" + xp.ToString() + "XP", 1f));
        }
        /// <summary>
        /// Each call re-initializes the clamp with the menu canvas rect, bounding the cursor to
        /// that canvas.
        /// </summary>
        public void ActivateFakeMouse(bool state) {
			fakeMouse.gameObject.SetActive(state);
            fakeMouse.screenClamp.Initialize(menuCanvasRect.GetComponent<RectTransform>());
        }


        [Serializable]
        public class ChoreProgressUI {
            public Text name;
            public Text progress;
            public Chore chore;
            public Color color;

            public void Clear() {
                name.text = "";
                progress.text = "";
                chore = null;
            }
            /// <summary>
            /// Needs a non-null chore, since its name is read immediately.
            /// </summary>
            public void Activate(Chore newChore) {
                chore = newChore;
                name.text = chore.choreName;
                UpdateProgress();
            }
            public void UpdateProgress() {
            }
        }

        /// <summary>
        /// Disconnect messages show only while the game state is InGame, and only for players whose
        /// team index fits the current settings' team list. A random message for that team's type
        /// is then shown through the big message text.
        /// </summary>
        public override void OnPlayerLeftRoom(Player otherPlayer) {
            base.OnPlayerLeftRoom(otherPlayer);
            
            if(GameManager.instance.GetGameState() != GameManager.GameState.InGame) {
                return;
            }
            int team = NetworkPlayers.GetPlayersTeam(otherPlayer);
            if (team >= GameMode.instance.Settings.teams.Count || team < 0) {
                return;
            }
            Debug.LogError("A PLAYER HAS DISCONNECTED");
            
            if (GameMode.instance.Settings.teams[team].type == Team.TeamType.Baby) {
                // Random.Range with int bounds excludes the upper bound, so the index falls inside
                // the array whenever it has entries.
                string message = disconnectMessages.BabyQuit[UnityEngine.Random.Range(0,disconnectMessages.BabyQuit.Length)];
                bigMessageText.DisplayMessage(message,0f,3f);
            }
            else if (GameMode.instance.Settings.teams[team].type == Team.TeamType.Daddy){
                string message = disconnectMessages.DadQuit[UnityEngine.Random.Range(0,disconnectMessages.DadQuit.Length)];
                bigMessageText.DisplayMessage(message,0f,3f);
            }
        }

        /// <summary>
        /// Parenting without keeping world position, resetting the local transform and zeroing both
        /// offsets makes the item UI fill its anchors inside itemUIParent. Anything parented here
        /// is destroyed by Reset.
        /// </summary>
        public void ChildItemUI(ItemUI toChild) {
            toChild.transform.SetParent(itemUIParent, false);
            toChild.transform.LocalReset();
            RectTransform uiTransform = toChild.GetComponent<RectTransform>();
            uiTransform.offsetMin = uiTransform.offsetMax = Vector3.zero;
        }
        /// <summary>
        /// Vehicle UI goes under the same itemUIParent, so Reset clears it too. Assigning parent
        /// keeps the world position, and the LocalReset call afterwards discards it.
        /// </summary>
        public void ChildVehicleUI(Transform toChild) {
            toChild.transform.parent = itemUIParent;
            toChild.transform.LocalReset();
            toChild.gameObject.SetActive(true);
            RectTransform uiTransform = toChild.GetComponent<RectTransform>();
            uiTransform.offsetMin = uiTransform.offsetMax = Vector3.zero;
        }

        /// <summary>
        /// On death both role panels are hidden; Set re-enables the matching one.
        /// </summary>
        void HandleDeath() {
            babyStuff.gameObject.SetActive(false);
            daddyStuff.gameObject.SetActive(false);
        }
        public void OpenEditControls() {
            gameObject.SetActive(true);
        }
        public void CloseEditControls() {
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Daddy-only: for a baby it logs an error and changes nothing. Activating also resets the
        /// minigame.
        /// </summary>
        public void ActivateHeartRestartGame(bool activate) {
            if (myCharacter.characterType == CharacterType.Baby) {
                Debug.LogError("This feature is not set up for the baby!");
                return;
            }
            heartRestartGame.gameObject.SetActive(activate);
            if (activate) {
                heartRestartGame.Reset();
            }
        }
        [SerializeField, Foldout("Setup (Stat HUDS)")] private CharacterStats_HUD statHudPrefab;
        [SerializeField, Foldout("Setup (Stat HUDS)")] private Transform statHUDParent;
        private Dictionary<Character, CharacterHealthUI> healthHUDS = new Dictionary<Character, CharacterHealthUI>();
        private Stack<PointPopup> popupPool = new Stack<PointPopup>();

        /// <summary>
        /// Caches one health HUD per character. Later calls reactivate the existing instance
        /// instead of loading another from Resources.
        /// </summary>
        public void ShowCharacterHealth(Character c) {
            if (healthHUDS.ContainsKey(c)) {
                healthHUDS[c].Activate(c,this);
            }
            else {
                CharacterHealthUI hud = GameObject.Instantiate(Resources.Load<CharacterHealthUI>("HUD/HealthHUD"), transform);
                hud.Activate(c,this);
                healthHUDS.Add(c,hud);
            }
        }

        public void DisplayScoredPoints(int points, string message) {
            // The popup comes from the shared pool and is shifted by a random offset of up to 100
            // units, so repeated popups don't land exactly on top of each other.
            PointPopup popup = PointPopup.PlayPopup(hudCanvasRect,points,Color.white, message, popupPool);
            popup.GetComponent<RectTransform>().anchoredPosition += UnityEngine.Random.insideUnitCircle * 100f;
        }

        /// <summary>
        /// Opens only when the menu is closed and opening is requested. Closes only when the menu
        /// is open and CanClose approves, so the menu can refuse a close request.
        /// </summary>
        public void Pause(bool open) {
            if(!pauseMenu.WELVERENMenu.IsOpen && open) {
                pauseMenu.OpenForPartyMember(myCharacter.LinkedPartyMember);
            }
            else if(pauseMenu.WELVERENMenu.IsOpen && !open) {
                if(pauseMenu.WELVERENMenu.CanClose(pauseMenu.WELVERENMenu.CloseMenu)) {
                    pauseMenu.WELVERENMenu.CloseMenu();
                }
            }
        }


        [Foldout("Point System")] public GameObject pointDisplay;
        bool AllowReticle() {
            return myCharacter.inventory.curItem == null || myCharacter.inventory.curItem.AllowReticle;
        }

		[SerializeField, Foldout("Setup")] Animator hitReticle;
        public void PlayHitReticleAnimation() {
            hitReticle.SetTrigger("Play");
        }


        Dictionary<Character,CharacterStats_HUD> stat_hud_map = new Dictionary<Character,CharacterStats_HUD>();

        void CreateInitialStatHuds() {
            for (int i = 0; i < Character.ActiveCharacters.Count; i++) {
                CreateStatHUD(Character.ActiveCharacters[i]);
            }
        }

        /// <summary>
        /// Skips characters whose type has its HUD hidden by the settings, the HUD's own character
        /// and characters already tracked. Because of the last check, repeated post-start events
        /// never create duplicates.
        /// </summary>
        void CreateStatHUD(Character c) {
            if (c.characterType == CharacterType.Baby) {
                if (!GamemodeSettings.instance.ActiveSettings.BonusGameOptions.CanViewBabyHUD) return;
            }
            else if (c.characterType == CharacterType.Daddy) {
                if (!GamemodeSettings.instance.ActiveSettings.BonusGameOptions.CanViewDadHUD) return;
            }
            if (c == myCharacter) return;
            if (stat_hud_map.ContainsKey(c)) return;
            CharacterStats_HUD statHud = GameObject.Instantiate(statHudPrefab, statHUDParent);
            statHud.TrackCharacter(c);
            statHud.gameObject.SetActive(true);
            stat_hud_map.Add(c, statHud);
        }

        [Foldout("Respawn Stuff")] public GameObject respawningStuff;
        [Foldout("Respawn Stuff")] public TextMeshProUGUI respawnTimerText;
		[Foldout("Setup")] public Transform OrganStats;
		/// <summary>
		/// Pause state is read from the pause menu; Update uses it to block the tab menu.
		/// </summary>
		public bool IsPaused => pauseMenu.WELVERENMenu.IsOpen;
		[Foldout("Setup")] public Michsky.UI.Zone.MainPanelManager TabMenu_Panels;
		[Foldout("Setup"), SerializeField] TabMenu tabMenu;
    }
}
