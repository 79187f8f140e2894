/*
 * Keeps a single persistent list of up to four local party members, each tied to a Rewired input
 * player, and answers party-wide questions through static properties. Most of those properties
 * return a permissive default when no instance exists, and the privilege checks return false as
 * soon as one member lacks the permission. Update calls ListenForJoin only inside a menu
 * join/leave window: holding both triggers for one second on the first member's input adds the
 * next free Rewired player, and holding the quit button removes a member. CreatePartyMember and
 * RemoveLocalPlayer keep each member's game id equal to its list index, and removing the first
 * member tears down the whole party and disconnects. Controller connect and disconnect events hand
 * new joysticks to a playing player that has none, or else to the first member.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Rewired;
using Rewired.Data;
using Discord;
using Homebrew;
using Photon.Pun;
using Steamworks;

namespace WELVEREN
{
	public class PartyManager : MonoBehaviour
	{
		/// <summary>
		/// Enforced by ListenForJoin, which only offers a join while the party holds one to three
		/// members, and reported by PartyIsFull.
		/// </summary>
		public const int MAX_PARTY_MEMBERS = 4;

		/// <summary>
		/// onPlayerAdded is raised by AddPartyMember after the member is created. onPlayerRemoved
		/// reuses this delegate type and is raised by RemoveLocalPlayer.
		/// </summary>
		public delegate void OnPlayerAdded(PartyMember party_member);
		public static OnPlayerAdded onPlayerAdded;
		public static OnPlayerAdded onPlayerRemoved;

		/// <summary>
		/// Set by the first Awake. Any later copy destroys itself, so the statics below always read
		/// this one object.
		/// </summary>
		public static PartyManager instance;
		/// <summary>
		/// An empty party passes the privilege loop and still needs IsAuthenticated, which is true
		/// for an empty list.
		/// </summary>
		public static bool CanPlayMultiplayer
		{
			get
			{
				if (instance == null)
					return true;

				for (int i = 0; i < instance.PartyMembers.Count; i++)
				{
					if (instance.PartyMembers[i].MultiplayerPriviledge != PartyMember.Priviledge.Allowed)
					{
						return false;
					}
				}
				return IsAuthenticated;
			}
		}
		public static bool IsAuthenticated
        {
            get
            {
				if (instance == null)
					return true;
				for (int i = 0; i < instance.PartyMembers.Count; i++)
				{
					if (instance.PartyMembers[i].AuthenticationStatus != PartyMember.Authentaction.Authenticated)
					{
						return false;
					}
				}
				return true;
			}
        }

		/// <summary>
		/// Only the first member's graphics save decides lighting for the whole local party.
		/// </summary>
		public static bool AllowLighting
		{
			get
			{
				if (instance == null)
					return true;

				if (instance.PartyMembers.Count == 0)
					return true;

				return instance.PartyMembers[0].GameSaveData.GraphicsSave.lighting;
			}
		}
		/// <summary>
		/// Besides the text privilege, this also requires CanViewUGC, so a UGC restriction on any
		/// member also blocks text chat.
		/// </summary>
		public static bool CanCommunicateViaText
		{
			get
			{
				if (instance == null)
					return true;

				for (int i = 0; i < instance.PartyMembers.Count; i++)
				{
					// If a single member has been restricted, we disable the feature for the entire party
					if (instance.PartyMembers[i].CommuncateWithOthersPriviledge != PartyMember.Priviledge.Allowed)
					{
						return false;
					}
				}
				return CanViewUGC;
			}
		}
		public static bool CanCommunicateCrossplatform
		{
			get
			{
				if (instance == null)
					return true;

				for (int i = 0; i < instance.PartyMembers.Count; i++)
				{
					// If a single member has been restricted, we disable the feature for the entire party
					if (instance.PartyMembers[i].CommunicateCrossPlatformPriviledge != PartyMember.Priviledge.Allowed)
					{
						return false;
					}
				}
				return true;
			}
		}
		public static bool CanPlayCrossplatform
		{
			get
			{
				if (instance == null)
					return true;

				for (int i = 0; i < instance.PartyMembers.Count; i++)
				{
					// If a single member has been restricted, we disable the feature for the entire party
					if (instance.PartyMembers[i].CrossPlatformPriviledge != PartyMember.Priviledge.Allowed)
					{
						return false;
					}
				}
				return true;
			}
		}
		public static bool CanSocialNetworkShare
		{
			get
			{
				if (instance == null)
					return true;

				for (int i = 0; i < instance.PartyMembers.Count; i++)
				{
					// If a single member has been restricted, we disable the feature for the entire party
					if (instance.PartyMembers[i].SocialNetworkSharing != PartyMember.Priviledge.Allowed)
					{
						return false;
					}
				}
				return true;
			}
		}
		/// <summary>
		/// A second member can only join through AddNextPlayer, which accepts only joysticks, so
		/// more than one member counts as true without checking devices. With exactly one member,
		/// that member is asked.
		/// </summary>
		public static bool AtLeastOneController
		{
			get
			{
				if(instance == null)
					return false;
				if (instance.PartyMembers.Count > 1)
					return true;
				if (instance.PartyMembers.Count == 0)
					return false;
				return instance.PartyMembers[0].UsingController();
			}
		}
		public static int PartySize
        {
			get
            {
				if (instance == null)
					return 0;
				return instance.PartyMembers.Count;
            }
        }

		public static bool PartyIsFull
        {
			get
            {
				if(instance == null)
					return false;
				return instance.PartyMembers.Count >= MAX_PARTY_MEMBERS;
            }
        }
		/// <summary>
		/// An empty party yields true.
		/// </summary>
		public static bool CanViewUGC
		{
			get
			{
				for (int i = 0; i < instance.PartyMembers.Count; i++)
				{
					// If a single member has been restricted, we disable the feature for the entire party
					if (instance.PartyMembers[i].ViewUGCPriviledge != PartyMember.Priviledge.Allowed)
					{
						return false;
					}
				}
				return true;
			}
		}
		/// <summary>
		/// Looks at the last active controller across all Rewired players, not at any one member.
		/// </summary>
		public static bool UsingController
		{
			get
			{
				if (instance == null)
					return false;
				return ReInput.controllers.GetLastActiveController().type == ControllerType.Joystick;
			}
		}
		public static Controller LastController
        {
            get
            {
				if(instance == null)
					return null;
				return ReInput.controllers.GetLastActiveController();
            }
        }

		/// <summary>
		/// Action names polled on the first member's Rewired player as the join combo.
		/// </summary>
		protected const string leftTrigger = "LeftTrigger";
		protected const string rightTrigger = "RightTrigger";

		/// <summary>
		/// Read only by Start in developer mode. Entry i becomes the party member with both Rewired
		/// id i and game id i.
		/// </summary>
		[Foldout("Development", false)]
		[SerializeField]
		public List<DeveloperPlayer> devPlayers = new List<DeveloperPlayer>();
		[Serializable]
		public class DeveloperPlayer
        {
			[Header("0 for baby, 1 for daddy")]
			public int team;
			public string babySkin;
			public string babyGlasses;
			public string babyHat;

			public string daddySkin;
			public string daddyGlasses;
			public string daddyHat;
		}

		[Foldout("Setup", false)]
		[SerializeField]
		PartyMember partyMemberPrefab;

		/// <summary>
		/// Seconds the first member has held the join or quit combo. It is reset to 0 when the
		/// combo is released or fires, so JoinFillAmount rises from 0 toward 1 as the hold
		/// progresses.
		/// </summary>
		protected float joinTimer = 0f;
		private float leaveTimer = 0f;
		public float JoinFillAmount { get { return joinTimer; } }

		[Header("Party")]
		public List<PartyMember> PartyMembers = new List<PartyMember>();

		string QUIT_BUTTON = "LeaveGame";

		public static void SaveAllLocalGames()
		{
			if (instance == null)
				return;
			for(int i = 0; i < instance.PartyMembers.Count; i++)
			{
				instance.PartyMembers[i].SaveGame();
			}
		}

		/// <summary>
		/// The first member in list order that is not authenticated decides the result. Example:
		/// [Authenticated, Failed] gives Failed, but [Authenticating, Failed] gives Authenticating.
		/// An empty party gives Authenticated.
		/// </summary>
		public static PartyMember.Authentaction AuthenticationStatus
        {
            get
            {
                for (int i = 0; i < instance.PartyMembers.Count; i++)
                {
					if (instance.PartyMembers[i].AuthenticationStatus == PartyMember.Authentaction.Failed)
						return PartyMember.Authentaction.Failed;
					if (instance.PartyMembers[i].AuthenticationStatus != PartyMember.Authentaction.Authenticated)
						return PartyMember.Authentaction.Authenticating;
                }
				return PartyMember.Authentaction.Authenticated;
			}
        }

		/// <summary>
		/// DontDestroyOnLoad keeps the party and its Rewired assignments alive across scene loads.
		/// </summary>
		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
            {
				Destroy(gameObject);
            }
		}

		private void OnEnable()
		{
			// The disconnect handler runs on the pre-disconnect event and checks which playing
			// player still holds the controller.
			ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
			ReInput.ControllerPreDisconnectEvent += ReInput_ControllerDisconnectedEvent;
		}

		private void OnDisable()
		{
			ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
			ReInput.ControllerPreDisconnectEvent -= ReInput_ControllerDisconnectedEvent;
		}

		/// <summary>
		/// Each member's Rewired player is returned to assignment mode and marked not playing
		/// before its object is destroyed. The list is cleared last so the loop can index it.
		/// </summary>
		public void ResetParty()
        {
            for (int i = 0; i < PartyMembers.Count; i++)
            {
				DisablePlayersControllerMaps(PartyMembers[i].RewiredPlayer);
				PartyMembers[i].RewiredPlayer.isPlaying = false;
				Destroy(PartyMembers[i].gameObject);
            }
			PartyMembers.Clear();
        }

		protected virtual void Start()
		{
            if (DeveloperMode.IsOn)
            {
				// The list is cleared first so that CreatePartyMember(i) gives game id i and the
				// PartyMembers[i] lookups below match devPlayers[i].
				PartyMembers.Clear();
				for (int i = 0; i < devPlayers.Count; i++)
				{
					CreatePartyMember(i);
					PartyMembers[i].GameSaveData.CustomizationSave.SetBabySkin(devPlayers[i].babySkin);
					PartyMembers[i].GameSaveData.CustomizationSave.SetBabyHat(devPlayers[i].babyHat);
					PartyMembers[i].GameSaveData.CustomizationSave.SetBabyGlasses(devPlayers[i].babyGlasses);

					PartyMembers[i].GameSaveData.CustomizationSave.SetDadSkin(devPlayers[i].daddySkin);
					PartyMembers[i].GameSaveData.CustomizationSave.SetDadHat(devPlayers[i].daddyHat);
					PartyMembers[i].GameSaveData.CustomizationSave.SetDadGlasses(devPlayers[i].daddyGlasses);

					NetworkPlayers.SetSkinColors(i, 0.2f, 0.2f);
					NetworkPlayers.SetLocalPlayerTeam(i, devPlayers[i].team);
					PartyMembers[i].RewiredPlayer.isPlaying = true;
					// CreatePartyMember(0) has already moved every joystick to the first member. A
					// later member with no joystick takes the first member's first joystick, or
					// the first system joystick, and the true argument removes it from its other
					// owner.
					if (i >= 1 && PartyMembers[i].RewiredPlayer.controllers.joystickCount == 0)
					{
						if (PartyMembers[0].RewiredPlayer.controllers.joystickCount >= 1)
						{
							PartyMembers[i].RewiredPlayer.controllers.AddController(PartyMembers[0].RewiredPlayer.controllers.Joysticks[0], true);
						}
						else if (ReInput.controllers.joystickCount >= 1)
						{
							PartyMembers[i].RewiredPlayer.controllers.AddController(ReInput.controllers.Joysticks[0], true);
						}
					}
					EnablePlayersControllerMaps(PartyMembers[i].RewiredPlayer);
				}
				// Publishes the developer party size as the local network player's LOCALPARTYSIZE
				// property.
				NetworkPlayers.SetLocalPlayerProperty(NetworkPlayers.PlayerProperties.LOCALPARTYSIZE, devPlayers.Count);
            }
		}

		protected virtual void AssignJoysticks()
		{
		}

		/// <summary>
		/// Called when the first member is created. Every connected joystick is moved to that
		/// member's player and removed from any other player.
		/// </summary>
		public virtual void AssignAllJoysticksToPlayerOne()
        {
			Rewired.Player the_player = PartyMembers[0].GetPlayer();
			for (int i = 0; i < ReInput.controllers.joystickCount; i++)
			{
				the_player.controllers.AddController(ReInput.controllers.Joysticks[i], true);
			}
		}

		/// <summary>
		/// Switches a player from joining to playing. The Assignment category goes off, while
		/// Unassignment, Default and UI go on. DisablePlayersControllerMaps reverses this but
		/// leaves Default as it is.
		/// </summary>
		protected void EnablePlayersControllerMaps(Player rewiredPlayer)
		{
			rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Assignment");
			rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Unassignment");
			rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Default");
			rewiredPlayer.controllers.maps.SetMapsEnabled(true, "UI");
		}

		protected void DisablePlayersControllerMaps(Player rewiredPlayer)
		{
			rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Assignment");
			rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Unassignment");
			rewiredPlayer.controllers.maps.SetMapsEnabled(false, "UI");
		}

		/// <summary>
		/// Tries three targets in order: a playing player that already owns the controller stops
		/// the handler, then the first playing Rewired player from index 1 up with no joystick,
		/// then the first party member. Rewired indexes here are not party game ids.
		/// </summary>
		protected virtual void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs args)
		{
			// Check if any other rewiredPlayers own the controller, which may have happened if a player signed out and we just disconnected their controller
			for (int i = 0; i < ReInput.players.playerCount; i++)
			{
				Rewired.Player player = ReInput.players.GetPlayer(i);
				if (player.isPlaying)
				{
					if (player.controllers.ContainsController(args.controller))
					{
						Debug.Log("Controller already belongs to a player.");
						return;
					}
				}
			}

			// Check if any other players need a controller
			for (int i = 1; i < ReInput.players.playerCount; i++)
			{
				Rewired.Player player = ReInput.players.GetPlayer(i);
				if (player.isPlaying)
				{
					if (player.controllers.joystickCount == 0)
					{
						player.controllers.AddController(args.controller, true);
						EnablePlayersControllerMaps(player);
						Debug.Log("Controller reconnected and played does not have any. Assigning controller");
						return;
					}
				}
			}

			if (PartyMembers.Count == 0)
				return;

			Debug.Log("Controller assigned to main player");
			Rewired.Player rewiredplayer = PartyMembers[0].GetPlayer();
			rewiredplayer.controllers.AddController(args.controller, true);
			EnablePlayersControllerMaps(rewiredplayer);
			// Set after EnablePlayersControllerMaps, which turns Assignment off. The first member
			// keeps Assignment maps on, as CreatePartyMember also does for game id 0.
			rewiredplayer.controllers.maps.SetMapsEnabled(true, "Assignment");
		}

		/// <summary>
		/// For a playing player that holds the controller, a keyboard ends the handler at once.
		/// Otherwise a prompt is shown only if this was that player's single joystick.
		/// </summary>
		private void ReInput_ControllerDisconnectedEvent(ControllerStatusChangedEventArgs args)
		{
			Debug.Log("Controller removed.");
			for (int i = 0; i < ReInput.players.playerCount; i++)
			{
				Rewired.Player player = ReInput.players.GetPlayer(i);
				if (player.isPlaying && player.controllers.ContainsController(args.controller))
				{
					if (player.controllers.hasKeyboard)
						return;
					if (player.controllers.joystickCount == 1)
					{
						Prompt.DisplayPrompt("Controller Disconnected", "A controller has disconnected.", "Continue", string.Empty, null, null);
					}
				}
			}
		}

		public bool ValidJoinLeaveTime {
			get
			{
				// Join and leave input is accepted only while one of these two menus reports an
				// open window.
				return Play_Menu.ValidJoinLeaveTime || Local_Lobby.ValidJoinLeaveTime;
			}
		}
		protected void Update()
		{
			if (DeveloperMode.IsOn)
				return;
			if (!ValidJoinLeaveTime)
				return;
			ListenForJoin();
		}

		/// <summary>
		/// With one to three members, the first member can add a player by holding both triggers.
		/// At 60 frames per second, joinTimer passes 1 after about 60 frames of holding, and the
		/// joystick last used by that member is handed to the new player.
		/// </summary>
		protected virtual void ListenForJoin()
		{
			if(PartySize < MAX_PARTY_MEMBERS && PartySize > 0)
            {
				Rewired.Player the_player = PartyMembers[0].GetPlayer();
				if (the_player.GetButton(leftTrigger) && the_player.GetButton(rightTrigger))
				{
					joinTimer += Time.deltaTime;
					if (joinTimer >= 1f)
					{
						AddNextPlayer(the_player.controllers.GetLastActiveController());
						joinTimer = 0f;
					}
				}
				else if (the_player.GetButton(QUIT_BUTTON) && GetGameId(the_player.id) != 0)
				{
					joinTimer += Time.deltaTime;
					if (joinTimer >= 1f)
					{
						RemoveLocalPlayer(GetGameId(the_player.id));
						joinTimer = 0f;
					}
				}
				else
				{
					joinTimer = 0f;
				}
			}

            // One shared leave timer serves every extra member. Only the first member holding the
            // quit button is checked each frame, and the timer resets once none holds it.
            for (int i = 1; i < PartyMembers.Count; i++)
            {
				Rewired.Player rewiredPlayer = PartyMembers[i].GetPlayer();
				if (rewiredPlayer.GetButton(QUIT_BUTTON))
				{
					leaveTimer += Time.deltaTime;
					if (leaveTimer >= 1f)
					{
						RemoveLocalPlayer(GetGameId(rewiredPlayer.id));
						leaveTimer = 0f;
					}
					// Returning here means only this member's hold is counted this frame, and it
					// skips the reset below, so the shared timer keeps counting while someone
					// holds quit.
					return;
				}
			}
			leaveTimer = 0f;
		}

		/// <summary>
		/// Non-joysticks are ignored. The controller goes to the lowest-index Rewired player that
		/// is not playing and is taken from its current owner. If no player is free, nothing
		/// happens.
		/// </summary>
		private void AddNextPlayer(Controller toTake)
		{
			if (toTake.type != ControllerType.Joystick)
				return;
			for (int i = 0; i < ReInput.players.playerCount; i++)
			{
				Rewired.Player player = ReInput.players.GetPlayer(i);
				if (!player.isPlaying)
				{
					player.controllers.AddController(toTake, true);
					AddPartyMember(player.id);
					break;
				}
			}
		}

		/// <summary>
		/// Throws if this Rewired id is already in the party. Listeners are notified only after the
		/// member is fully created.
		/// </summary>
		public void AddPartyMember(int rewiredId)
        {
			if (GetGameId(rewiredId) != -1)
				throw new Exception("A party member has already been added with this id");
			PartyMember player = CreatePartyMember(rewiredId);
			onPlayerAdded?.Invoke(player);
        }

		/// <summary>
		/// Repeats the duplicate check because Start calls this directly. The game id is the
		/// current count, so with two members the new one gets id 2 and lands at index 2.
		/// </summary>
		protected virtual PartyMember CreatePartyMember(int rewiredId)
		{
			if (GetGameId(rewiredId) != -1)
				throw new Exception("A party member has already been added with this id");
			PartyMember player = Instantiate(partyMemberPrefab, transform);
			int gameId = PartyMembers.Count;
			Rewired.Player rewiredPlayer = ReInput.players.GetPlayer(rewiredId);
			rewiredPlayer.isPlaying = true;
			// Initialize runs before the member is added to the list, while gameId still equals
			// the count before the add.
			player.Initialize(gameId, rewiredPlayer);
			PartyMembers.Add(player);
			// Reset joysticks if this is the main player
			if (gameId == 0)
			{
				AssignAllJoysticksToPlayerOne();
			}
			EnablePlayersControllerMaps(rewiredPlayer);
			if (gameId == 0)
				rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Assignment");
			return player;
		}

		/// <summary>
		/// Out-of-range ids are ignored. Removing the first member, or removing outside a
		/// join/leave window, resets the whole party and disconnects the network session as a
		/// player signout.
		/// </summary>
		public void RemoveLocalPlayer(int gameId)
		{
			if (gameId >= PartyMembers.Count)
				return;
			if (gameId == 0 || (!ValidJoinLeaveTime))
			{
				PartyMember player = this.PartyMembers[0];
				ResetParty();
				// Invoked with the former first member after ResetParty has queued its object for
				// destruction.
				onPlayerRemoved?.Invoke(player);
			
				NetworkManager.instance.WELVERENDisconnect(NetworkManager.DisconnectType.PlayerSignout);
				return;
			}
			else
            {
				int rewiredId = PartyMembers[gameId].RewiredId;
				PartyMember done_player = PartyMembers[gameId];
				PartyMembers.RemoveAt(gameId);

				// The members after the removed one shift down. Example: with ids 0,1,2,3,
				// removing 1 gives the former 2 and 3 the ids 1 and 2, which keeps id equal to
				// index.
				for (int i = gameId; i < PartyMembers.Count; i++)
				{
					PartyMembers[i].SetGameId(i);			
				}
				Player rewiredPlayer = ReInput.players.GetPlayer(rewiredId);
				DisablePlayersControllerMaps(rewiredPlayer);

                ReInput.players.GetPlayer(rewiredId).isPlaying = false;

                // The leaving player's joysticks go back to the first member so the controllers
                // stay in use.
                for (int i = 0; i < rewiredPlayer.controllers.joystickCount; i++)
                {
                    GetRewiredPlayer(0).controllers.AddController(rewiredPlayer.controllers.Joysticks[i], true);
                }

                // Listeners run before Destroy, while the member object is still intact.
                onPlayerRemoved?.Invoke(done_player);
				Destroy(done_player.gameObject);
            }
		}

		/// <summary>
		/// Takes a game id, which is a list index, and returns null if Rewired is not ready.
		/// </summary>
		public Rewired.Player GetRewiredPlayer(int gamePlayerId)
		{
			if (!ReInput.isReady)
				return null;
			if (instance == null)
			{
				Debug.LogError("Not initialized. Do you have a PressStartToJoinPlayerSelector in your scehe?");
				return null;
			}
			return PartyMembers[gamePlayerId].GetPlayer();
		}

		/// <summary>
		/// Searches the list for the Rewired id. It returns -1 when the id is not in the party, and
		/// AddPartyMember and CreatePartyMember use that as their duplicate check.
		/// </summary>
		public int GetGameId(int rewiredPlayer)
		{
			for (int i = 0; i < PartyMembers.Count; i++)
			{
				if (rewiredPlayer == PartyMembers[i].RewiredId)
				{
					return PartyMembers[i].GetGameId();
				}
			}
			return -1;
		}

		/// <summary>
		/// True if any member's profile blocks the gamertag.
		/// </summary>
		public bool IsBlocked(string Gamertag)
		{
            for (int i = 0; i < PartyMembers.Count; i++)
            {
				if(PartyMembers[i].GameSaveData.profileSave.IsBlocked(Gamertag))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Counts local slots 0 to count-1 on the Photon local player whose team equals
		/// NetworkManager.BABY. GetDaddies does the same for DADDY.
		/// </summary>
		public int GetBabies()
		{
			int counter = 0;
			for(int i = 0; i < PartyMembers.Count; i++)
			{
				if (NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, i) == NetworkManager.BABY)
					counter++;
			}
			return counter;
		}

		public int GetDaddies()
		{
			int counter = 0;
			for (int i = 0; i < PartyMembers.Count; i++)
			{
				if (NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, i) == NetworkManager.DADDY)
					counter++;
			}
			return counter;
		}

		/// <summary>
		/// Makes sure an empty party gains a first member on Rewired player 0. It returns true
		/// whether or not a member was added.
		/// </summary>
		public bool OnAcceptedInvite()
		{
            if (PartySize == 0)
            {
				AddPartyMember(0);
            }
			Debug.Log("Accepted invite and adding player");
			return true;
		}

		public virtual void OnFailedAuthentication()
        {

        }

		/// <summary>
		/// Retries authentication only for members whose status is Failed. Members still
		/// authenticating are left alone.
		/// </summary>
		public void AuthenticateParty()
        {
            for (int i = 0; i < PartyMembers.Count; i++)
            {
				if (PartyMembers[i].AuthenticationStatus == PartyMember.Authentaction.Failed)
					PartyMembers[i].Authenticate();
            }
        }
	}
}
