/*
 * Baby character for a networked game. At Start it reads its special move and two perk choices
 * from the owner's Photon player properties. IsDetectableByCharacter picks the prompt strings and
 * controls a detecting character sees. InteractButtonDown turns an interaction into hug, feed,
 * vehicle-removal, steal or wave, mostly through Photon RPCs that run on every client. A Steal RPC
 * records the thief and the item until ItemUpdate sees the item leave the inventory. On the owning
 * client, ItemUpdate also drives per-game-mode music through SoundManager switches and RTPCs, for
 * the character with playerId 0 only.
 */
using Homebrew;
using Photon.Pun;
using Photon.Realtime;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELVEREN {
	public class Baby : Character {
		#region Variables
		[Foldout("Baby Settings")]
		public Transform forwardHeadTarget;

		#region Inspector
		[Foldout("Baby Settings")]
		[SerializeField] Material daddysNightmareEyeMat;
		#endregion
		#region Private Global Variables
		[HideInInspector] public Character myDaddy = null;
		[HideInInspector] public Character lastDaddy = null;

		/// <summary>
		/// Awake removes this from colliders, so it is not part of the set that Explode
		/// deactivates.
		/// </summary>
		public Collider detectionCollider;

		/// <summary>
		/// Item the steal prompt strings were last built for, so the strings are only rebuilt when
		/// the held item changes.
		/// </summary>
		Item prevStealItem;

		// Stealing
		Character thief;
		/// <summary>
		/// Set together by the Steal RPC; while thief is non-null, later Steal RPCs are ignored.
		/// </summary>
		Item gettingStolen;
		private string babyDeath = "Baby_Dead";
		private string stealMessage = "Stole ";
		private int stealPoints = 25;
		string removeMessage_part = "Remove Baby From ";
		int removeFromVehicles = 25;
		/// <summary>
		/// Entry 0 of both arrays is overwritten by UpdateStealMessages; entry 1 of
		/// stealHugMessages stays "Hug".
		/// </summary>
		protected string[] stealMessages = new string[1];
		protected string[] stealHugMessages = new string[] { "Steal", "Hug" };
		/// <summary>
		/// Negative, so ChangeEnergy lowers the thief's energy by 10 per accepted steal.
		/// </summary>
		private static float stealCost = -10f;

		string babyImpact = "Dead_Baby_Impact";
		/// <summary>
		/// Energy a Daddy needs, and spends, for a held interact (a hug).
		/// </summary>
		[SerializeField] float hugCost = 20f;

		string bagMessage = "Suffocating due to plastic bag";
		string fireTip = "I should probably get the extinguisher!";
		string freezeTip = "Brrrr";

		/// <summary>
		/// Sickness thresholds checked from highest to lowest in UpdateBabyTip.
		/// </summary>
		string sickness_100 = "Literally could not be any sicker";
		string sickness_75 = "My baby should not be this green";
		string sickness_50 = "Daddy I'm not feeling so good";
		string sickness_25 = "Looking a little green";

		/// <summary>
		/// Health thresholds, checked in UpdateBabyTip only after the danger and sickness cases.
		/// </summary>
		string health_100 = "Healthy as could be";
		string health_75 = "Just a little messed up";
		string health_50 = "Daddy I'm not feeling so good";
		string health_25 = "Help me";
		string health_10 = "Just a few seconds until death";
		string health_0 = "...";

		const string IcedBabyAchIden = "Iced Iced Baby";
		#endregion
		#endregion
		#region Auto-Properties
		#endregion

		/// <summary>
		/// Only called after checking that inventory.curItem is set, so GetWELVERENName always has
		/// an item. For example, holding an item named "Keys" gives "Steal Keys" in both arrays.
		/// </summary>
		private void UpdateStealMessages()
		{
            if (inventory.curItem != prevStealItem)
            {
				stealHugMessages[0] = stealMessages[0] = "Steal " + inventory.curItem.GetWELVERENName();
				prevStealItem = inventory.curItem;
            }
		}
        #region Public Virtual/Overrides
        #region Messages
        /// <summary>
        /// Reads myVehicle without a null check, so callers must only use it while the baby is in a
        /// vehicle.
        /// </summary>
        public string[] GetRemoveFromVehicleMessages()
        {
            return new string[] {"Remove the Baby from the " + myVehicle.GetWELVERENName()};
		}

        protected override void Awake() {
			base.Awake();
			colliders.Remove(detectionCollider);
        }
		/// <summary>
		/// Paired with every living-baby prompt array, whether it has one entry or a second "Hug"
		/// entry.
		/// </summary>
		protected static readonly GameControlSprite.Control[] interactControl = new GameControlSprite.Control[] { GameControlSprite.Control.Interact, GameControlSprite.Control.Drop };

        /// <summary>
        /// Two entries left at the enum's default value, used with the two dead-baby prompts.
        /// </summary>
        protected static readonly GameControlSprite.Control[] detectDeadControl = new GameControlSprite.Control[2];

        protected static readonly string[] babyDetectedMessages = new string[2] { "Pick up", "Move" };

        protected static readonly string[] babyFeedMessages = new string[1] { "Feed" };

        protected static readonly string[] removeFromVehicleMessages = new string[1] { "Remove" };
        protected static readonly string[] waveMessages = new string[] { "Wave" };
        protected static readonly string[] pickupMessages = new string[] { "Pick" };
        protected static readonly string[] babyFeedHugMessages = new string[2] { "Feed", "Hug" };

        protected static readonly string[] removeFromVehicleMessagesHug = new string[2] { "Remove", "Hug" };
        protected static readonly string[] waveHugMessages = new string[] { "Wave", "Hug" };
        protected static readonly string[] pickupHugMessages = new string[2] { "Pick", "Hug" };
        #endregion

        // Start and Awake
        protected override void Start()
        {
			// Create the perk on the character
			int babySpecialMove = (int)NetworkPlayers.GetPlayerProperty(phoView.Owner, NetworkPlayers.PlayerProperties.BABY_SPECS[playerId]);
			// The special move and both perk indices come from the owner's custom properties,
			// keyed by this character's playerId. Perks are added as components before base.Start
			// runs.
			CreateSpecialMove(babySpecialMove);

			int babyPerkInt1 = (int)NetworkPlayers.GetPlayerProperty(phoView.Owner, NetworkPlayers.PlayerProperties.BABY_PERK_ONE[playerId]);
			int babyPerkInt2 = (int)NetworkPlayers.GetPlayerProperty(phoView.Owner, NetworkPlayers.PlayerProperties.BABY_PERK_TWO[playerId]);
			var perk1 = BabyPerk.CreatePerk(babyPerkInt1);
			var perk2 = BabyPerk.CreatePerk(babyPerkInt2);
			SetPerks(perk1, perk2);

            inventory.Set(this);
            base.Start();

            SetProneMovementSpeedMultiplier(2);
            // Prompts start empty; IsDetectableByCharacter fills them each time the baby is
            // checked for detection.
            SetDetectedMessages(emptyMessages);
            SetDetectedControls(emptyControls);
        }

        /// <summary>
        /// Daddy's Nightmare variant: switches the animator to the PentaBaby states, swaps the eye
        /// material, doubles jump force and sets this object's Skins sound switch.
        /// </summary>
        protected override void Start_DaddysNightmare()
        {
			base.Start_DaddysNightmare();

			animController.SetBool("PentaBabyMovement", true);
			animController.SetBool("PentaBaby", true);
			modelSwapper.GetBabyMesh().SetEyeMaterial(daddysNightmareEyeMat);

            SetProneMovementSpeedMultiplier(2); // "Backwards" because we want the move speed to be slower while on their belly, baby crouching is already slower
            movement.MultilpyJumpForce(2.0f);

			SoundManager.SetSwitch("Skins", "Baby_Daddys_Nightmare", gameObject);
		}

        /// <summary>
        /// Returns without adding anything when the mode allows perks only for Daddies or not at
        /// all. Each non-null type is added as a component on this object and initialized with this
        /// baby.
        /// </summary>
        private void SetPerks(Type perk1, Type perk2)
        {
			if (GameMode.instance.PerksAllowed == Perk_ArrowSelection.BuffOption.Daddy_Only || GameMode.instance.PerksAllowed == Perk_ArrowSelection.BuffOption.Off)
				return;

			if (perk1 != null)
			{
				Perk perk = gameObject.AddComponent(perk1) as Perk;
				perk.Initialize(this);
			}
            if (perk2 != null)
            {
				Perk perk = gameObject.AddComponent(perk2) as Perk;
				perk.Initialize(this);
			}
		}

		/// <summary>
		/// Forwards the feeder's view ID to InteractRPC. InteractButtonDown also sends this RPC to
		/// remove the baby from a vehicle.
		/// </summary>
		[PunRPC]
		public void FeedBaby(int characterFeedingMe) {
			InteractRPC(characterFeedingMe);
		}

		// Event handlers
		public override bool IsDetectableByCharacter(Character detective)
		{
			// Refreshes the tip first, then chooses prompts from the first matching case. Each
			// case sets messages and controls and leaves the final yes/no to the base class.
			if (!isDetectable)
				return false;

			UpdateBabyTip();

            if (dead)
            {
				// A dead baby is only detectable while myCharacter is null; it then offers "Pick
				// up" and "Move".
				if (myCharacter == null)
				{
					SetDetectedMessages(babyDetectedMessages);
					SetDetectedControls(detectDeadControl);
					collideSound = babyImpact;
					return base.IsDetectableByCharacter(detective);
				}
				else
					return false;
            }
			if (detective.characterType == CharacterType.Daddy)
			{
				// Feed person, remove from vehicle before this
				if (myVehicle != null)
				{
					// A vehicle can hide the baby entirely.
					if (!myVehicle.allowCharacterToBeDetected)
						return false;
					// Feeding is offered before removal, so a Daddy holding food for a baby sees
					// Feed, not Remove.
					if (detective.inventory.curItem && detective.inventory.curItem is Edible edible && edible.CanFeedToBaby)
					{
						SetDetectedMessages(detective.CanHug ? babyFeedHugMessages : babyFeedMessages);
						SetDetectedControls(interactControl);
						return base.IsDetectableByCharacter(detective);
					}
					if (myVehicle.AllowBabyToBeRemoved)
					{
						SetDetectedMessages(detective.CanHug ? removeFromVehicleMessagesHug : removeFromVehicleMessages);
						SetDetectedControls(interactControl);
						return base.IsDetectableByCharacter(detective);
					}
				}
				// A bag on the baby is offered before anything the Daddy holds, apart from the
				// vehicle cases above.
				if (inventory.curItem is PlasticBag)
				{
					SetDetectedMessages(new string[] { "Remove Bag" });
					SetDetectedControls(interactControl);
					return base.IsDetectableByCharacter(detective);
				}

				// Player specific items
				if (detective.inventory.curItem)
				{
					if (detective.inventory.curItem is HeadCamera)
					{
						SetDetectedMessages(new string[] { "Attach" });
						SetDetectedControls(interactControl);
						return base.IsDetectableByCharacter(detective);
					}
					if (detective.inventory.curItem is Edible edible && edible.CanFeedToBaby)
					{
						SetDetectedMessages(detective.CanHug ? babyFeedHugMessages : babyFeedMessages);
						SetDetectedControls(interactControl);
						return base.IsDetectableByCharacter(detective);
					}
				}

				// Steal from person
				if (inventory.curItem)
				{
					// The baby holds an item, so the Daddy is offered the steal prompt built from
					// that item's name.
					UpdateStealMessages();
					SetDetectedMessages(detective.CanHug ? stealHugMessages : stealMessages);
					SetDetectedControls(interactControl);
					return base.IsDetectableByCharacter(detective);
				}

				SetDetectedMessages(detective.CanHug ? waveHugMessages : waveMessages);
				SetDetectedControls(interactControl);
				return base.IsDetectableByCharacter(detective);
			}
            // Any character that is not a Daddy only ever gets the wave prompts.
            SetDetectedMessages(detective.CanHug ? waveHugMessages : waveMessages);
            SetDetectedControls(interactControl);
            return base.IsDetectableByCharacter(detective);
        }

		#endregion
		#region Private/Internal Virtual/Overrides
		#endregion
		#region PunRPCs
		#endregion
		#region Private/Internal Methods

		[PunRPC]
		public override void Ate(int characterId) {
			// Logs an error, then defers to the base behaviour.
			Debug.LogError("CALLING ATE ON CHARACTER");
			base.Ate(characterId);
		}
		public override void ChildToHand() {
			base.ChildToHand();
		}

		[PunRPC]
		public void HugBaby(int huggerId) {
			// Runs on every client: resolves the hugger from its view ID and performs the
			// secondary interaction.
			InteractSecondary(PhotonView.Find(huggerId).GetComponent<Character>());
		}

		// Interacts
		public override void InteractButtonDown(Character interactor, bool held = false) {
			// A held interact by a Daddy is a hug. With energy 25 and hugCost 20, energy drops to
			// 5 and the RPC goes out through the server to all clients. With energy 15, nothing
			// happens and there is no wave.
			if (interactor.characterType == CharacterType.Daddy && held) {
				if (interactor.stats.Energy < hugCost)
					return;
				interactor.ChangeEnergy(-hugCost);
				phoView.RPC("HugBaby", RpcTarget.AllViaServer, interactor.phoView.ViewID);
				return;
			}
			// A dead baby is handled by the base interaction.
			if (dead)
			{
				Debug.LogError("CALLING THE EDIBLE INTERACT FOR CHARACTER.");
				base.InteractButtonDown(interactor, held);
				return;
			}

			// Calling IsDetectableByCharacter also refreshes the prompts. If it returns false, the
			// interaction falls through to a wave.
			if (interactor.characterType == CharacterType.Daddy && IsDetectableByCharacter(interactor))
			{
				if (interactor.inventory.curItem != null)
				{
					// Bag removal is only reached when the interactor holds something. Only the
					// interactor's owning client scores it and sends the Steal RPC, which moves
					// the bag to the interactor. There is no return, so the branches below can
					// still fire; Steal ignores a second request while thief is set.
					if (inventory.curItem is PlasticBag && interactor.phoView.IsMine)
					{
						GameMode.ScorePointPartyPoints(interactor, 500, "Life Saving Bag Removal");
						phoView.RPC("Steal", RpcTarget.AllViaServer, interactor.phoView.ViewID, inventory.curItem.phoView.ViewID);
					}

					if (interactor.inventory.curItem is Edible edible && edible.CanFeedToBaby)
					{
						phoView.RPC("FeedBaby", RpcTarget.All, interactor.phoView.ViewID);
						return;
					}
				}

				// Remove the baby from the vehicle
				if (myVehicle != null)
				{
					// Vehicle removal scores removeFromVehicles points and reuses the FeedBaby
					// RPC, which runs InteractRPC on all clients.
					if (interactor.characterType == CharacterType.Daddy && myVehicle.allowCharacterToBeDetected && myVehicle.AllowBabyToBeRemoved)
					{
						GameMode.ScorePointPartyPoints(interactor, removeFromVehicles, removeMessage_part + myVehicle.GetWELVERENName());
						phoView.RPC("FeedBaby", RpcTarget.All, interactor.phoView.ViewID);
						return;
					}
				}

				// Steal from the Daddy
				if (inventory.curItem != null)
				{
					// Only the interactor's owner scores and requests the steal. Every client
					// returns here, so no client waves instead.
					if (interactor.phoView.IsMine)
					{
						GameMode.ScorePointPartyPoints(interactor, stealPoints, stealMessage + inventory.curItem.GetWELVERENName());
						phoView.RPC("Steal", RpcTarget.AllViaServer, interactor.phoView.ViewID, inventory.curItem.phoView.ViewID);
					}
					return;
				}
			}
			// Waves at baby
			interactor.Wave();
		}

		[PunRPC]
		public override void ChangeHealth(float amount, int characterIdDamager)
        {
			// After applying damage in Daddy's Nightmare, the PentaBaby's health is shown on the
			// HUD of the Daddy who caused it. This is done only on that Daddy's own client, and
			// only when the damager is neither -1 nor the baby itself.
			base.ChangeHealth(amount, characterIdDamager);
			if (GameMode.instance is DaddysNightmare)
			{
				if (IsPentaBaby && characterIdDamager != -1 && characterIdDamager != phoView.ViewID)
				{
					var attacker = PhotonView.Find(characterIdDamager).GetComponent<Character>();
					if (attacker.phoView.IsMine && attacker.characterType == CharacterType.Daddy && IsPentaBaby)
					{
						attacker.PlayerHUD.ShowCharacterHealth(this);
					}
				}
			}
		}

		/// <summary>
		/// Danger checks and music run only on the owner. Every client clears thief once the stolen
		/// item is no longer in the inventory, which lets Steal be accepted again.
		/// </summary>
		protected override void ItemUpdate() {
			base.ItemUpdate();
			if (phoView.IsMine) {
				CheckDanger();
				MusicUpdate();
			}
			if(thief!=null && !inventory.HasItem(gettingStolen))
            {
				ResetThief();
            }
		}

		/// <summary>
		/// The first request wins. The thief pays stealCost in energy and starts picking up the
		/// item.
		/// </summary>
		[PunRPC]
		public void Steal(int stealerId, int itemId) {
			if (thief != null) {
				return;
			}
			thief = PhotonView.Find(stealerId).GetComponent<Character>();
			thief.ChangeEnergy(stealCost);
			Item item = PhotonView.Find(itemId).GetComponent<Item>();
			gettingStolen = item;
			thief.inventory.SetPickingUp(item);
		}
		void ResetThief() {
			thief = null;
		}


		#endregion

		#region Description

		[PunRPC]
		public override void Death() {
            // Dying while freezing unlocks the achievement for the linked party member, on the
            // owning client only.
            if (stats.IsFreezing())
            {
				Debug.Log("bunga");
				if (phoView.IsMine)
				{
					Debug.Log("Ayyy");
					WELVERENAchievementManager.UnlockAchievement(LinkedPartyMember, IcedBabyAchIden);
				}
			}
			
			base.Death();
			// Checks dead again after base.Death has run. If it is still false, TrueDeath runs and
			// death sounds play; the death cue plays only on the owner.
			if (!dead)
			{
				TrueDeath();

				if (phoView.IsMine)
				{
					PlaySound(babyDeath);
				}
				if (GameMode.instance is DaddysNightmare)
				{
					PlaySound(DaddysNightmareEvents.DNMusic_Baby_Gameplay_Stop.ToString());
					PlaySound(DaddysNightmareEvents.DNMusic_Baby_Chase_Stop.ToString());
				}
			}
		}

		public override void OnGameEnded() {
			base.OnGameEnded();
			StopMusic();
		}

		/// <summary>
		/// Death runs first; then the colliders are deactivated and the body is made kinematic.
		/// </summary>
		[PunRPC]
		public void Explode() {
			Death();
			colliders.Deactivate();
			SetKinematic(true);
		}

		/// <summary>
		/// The first match wins, in this order: bag, health at most 0, health at most 10, fire,
		/// freezing, sickness bands, then health bands. For example, health 8 while on fire gives
		/// health_10, and sickness 60 with health 90 gives sickness_50. Health 20 with sickness
		/// under 25 matches nothing, so the previous tip stays.
		/// </summary>
		public void UpdateBabyTip() {
			if (inventory.curItem is PlasticBag) {
				SetWELVERENTip(bagMessage);
				return;
			}
			if (stats.health <= 0) {
				SetWELVERENTip(health_0);
				return;
			}
			else if (stats.health <= 10) {
				SetWELVERENTip(health_10);
				return;
			}
			else if (stats.IsOnFire()) {
				SetWELVERENTip(fireTip);
				return;
			}
			else if (stats.IsFreezing()) {
				SetWELVERENTip(freezeTip);
				return;
			} else if (stats.sickness >= 100) {
				SetWELVERENTip(sickness_100);
			}
			else if (stats.sickness >= 75) {
				SetWELVERENTip(sickness_75);
			}
			else if (stats.sickness >= 50) {
				SetWELVERENTip(sickness_50);
			}
			else if (stats.sickness >= 25) {
				SetWELVERENTip(sickness_25);
			}
			else if (stats.health >= 100) {
				SetWELVERENTip(health_100);
			}
			else if (stats.health >= 75) {
				SetWELVERENTip(health_75);
			}
			else if (stats.health >= 50) {
				SetWELVERENTip(health_50);
			}
			else if (stats.health >= 25) {
				SetWELVERENTip(health_25);
			}
		}
        #endregion
        #region Audio


        /// <summary>
        /// Set by PlayPentaBabyMusic and cleared by StopPentaBabyMusic.
        /// </summary>
        public bool IsPentaBaby => isPentaBaby;

        /// <summary>
        /// Music starts only once this client owns the view.
        /// </summary>
        protected override void MakeMine()
        {
            base.MakeMine();
			if (phoView.IsMine)
				Start_Music();
        }

        /// <summary>
        /// Enum names are sent to SoundManager through ToString, so renaming a member changes the
        /// switch or event string.
        /// </summary>
        enum MusicTempo
        {
			Baby_Normal_Tempo,
			Baby_Fast_Tempo,
        }
        enum BabyInstrumentState
		{
			Normal,
			Dance
		}
		enum BabyPointPartySwitch
		{
			Normal,
			Cold,
			RidingDog,
			Sick,
			Sugar
		}
		enum DaddysNightmareEvents
		{
			DNMusic_Baby_Chase_Stop,
			DNMusic_Baby_Chase_Start,
			DNMusic_Baby_Gameplay_Start,
			DNMusic_Baby_Gameplay_Stop,
			DNMusic_Baby_Pentababy_Start,
			DNMusic_Baby_Pentababy_Stop,
		}
		string babyMusicStart = "play_baby_music_1";
		string babyMusicEnd = "Gameplay_Music_Baby_End";
		string babyWinJingle = "Baby_Win";
		string loseJingle = "LooseJingle";
		
		/// <summary>
		/// Last state sent by SetInteractiveState, used to skip repeated switch calls.
		/// </summary>
		Character.BabyInteractiveState babyInteractiveState;
		string babyInstrumentChangesSwitch = "Baby_Instrument_Changes";
		string distanceSwitch = "DN_Daddy_Distance_From_Baby";
		/// <summary>
		/// Smoothed towards 100 or 0 each classic-mode update rather than jumping.
		/// </summary>
		float drownRTPCValue;
		float chokeRTPCValue;
		string pentababyLocation = "Pentababy_Location";
		string pentababySameRoom = "Pentababy_Same_Room";
		string pentababyNotSameRoom = "Pentababy_Not_Same_Room";
		string babyPointPartyPlay = "Baby_MayhemMusic_Play";
		string babyPointPartyStop = "Baby_MayhemMusic_Stop";
		string pointPartySwitch = "Baby_MayhemMode";
		string pointMusicTempo = "Baby_Music_Tempo";

		/// <summary>
		/// Plays only for playerId 0, and only when the shared InGameMusicIsPlaying flag is clear;
		/// it sets that flag so later calls do nothing. Classic mode picks its track from the first
		/// party member's audio save setting.
		/// </summary>
		private void Start_Music()
		{
			if (playerId != 0)
				return;
			if (SoundManager.InGameMusicIsPlaying)
				return;

			SoundManager.InGameMusicIsPlaying = true;

			if (GameMode.instance is Classic_Gamemode)
			{
				if (PartyManager.instance.PartyMembers[0].GameSaveData.AudioSave.ClassicMusic)
					SoundManager.PlaySound("Play_ClassicBabyMusic");
				else
					SoundManager.PlaySound(babyMusicStart);
			}
			else if (GameMode.instance is DaddysNightmare)
			{
                SoundManager.SetSwitch("Generators_Repaired", "Intensity1", gameObject);
                SoundManager.PlaySound(DaddysNightmareEvents.DNMusic_Baby_Gameplay_Start.ToString());
			}
            else if (GameMode.instance is Mayhem_Gamemode)
            {
                SoundManager.SetSwitch(pointPartySwitch, BabyPointPartySwitch.Normal.ToString());
                SoundManager.SetSwitch(pointMusicTempo, MusicTempo.Baby_Normal_Tempo.ToString());
				SoundManager.PlaySound(babyPointPartyPlay);
                almostOver = false;
            }
        }
		/// <summary>
		/// Clears the shared flag so Start_Music can play again, and posts the PentaBaby stop and
		/// both end events.
		/// </summary>
		private void StopMusic()
		{
            SoundManager.InGameMusicIsPlaying = false;
            StopPentaBabyMusic();
			PlaySound(babyMusicEnd);
			PlaySound(babyPointPartyStop);
		}
		/// <summary>
		/// Each of the three mode updaters returns early unless the current mode is of its type;
		/// Update_Dancing runs in every mode.
		/// </summary>
		private void MusicUpdate()
		{
			if (playerId > 0)
				return;

			Update_ClassicMusic();
			Update_DaddysNightmareMusic();
			Update_PointParty();
			Update_Dancing();
		}
		// Baby Point Party Short Music Loop
		bool almostOver;
		/// <summary>
		/// Sends the RTPCs every update, with sickness forced to 0 for a PentaBaby. The drowning
		/// value moves a deltaTime fraction of the gap each frame: at 60 fps, from 0 towards 100,
		/// it reaches about 1.67 after one frame. Then the state is chosen in priority order, and
		/// the last 60 seconds of play override every other state.
		/// </summary>
		void Update_ClassicMusic()
		{
			if (GameMode.instance is Classic_Gamemode == false)
				return;

			SoundManager.SetRTPC(Character.BabySickness, isPentaBaby ? 0 : stats.sickness);
			SoundManager.SetRTPC(Character.BabyHealth, stats.health);

			drownRTPCValue = Mathf.Lerp(drownRTPCValue, stats.IsDrowning() ? 100 : 0, Time.deltaTime);
			SoundManager.SetRTPC(Character.BabyDrowning, drownRTPCValue);
			SoundManager.SetRTPC(Character.BabyBurning, stats.IsBurning() ? 100 : 0);

			if (GameMode.instance.GetTimeRemaining() <= 60)
			{
				SetInteractiveState(Character.BabyInteractiveState.Ending);
			}
			else if (myVehicle && myVehicle is Bulldog)
			{
				if (((Bulldog)myVehicle).GetBlastingAway())
					SetDogInteractiveState(Dog_Interactive.Diarrhea);
				else
					SetDogInteractiveState(Dog_Interactive.Normal);

				SetInteractiveState(Character.BabyInteractiveState.RidingDog);
			}
			else if (buffManager.ContainsBuff(typeof(SleepyBuff)))
			{
				SetInteractiveState(Character.BabyInteractiveState.Sleep);
			}
			else if (buffManager.ContainsBuff(typeof(SugarBuff)))
			{
				SetInteractiveState(Character.BabyInteractiveState.Sugar);
			}
			else if ((stats.IsOnFire() || stats.IsBurning()) && !stats.IsDrowning())
			{
				SetInteractiveState(Character.BabyInteractiveState.Fire);
			}
			else if (stats.IsFreezing())
			{
				SetInteractiveState(Character.BabyInteractiveState.Cold);
			}
			else if (stats.sickness >= 20)
			{
				SetInteractiveState(Character.BabyInteractiveState.Sick);
			}
			else
			{
				SetInteractiveState(Character.BabyInteractiveState.Normal);
			}
		}
		/// <summary>
		/// Recomputes the same-room flag each update. closestDaddy is a field, so it persists
		/// between calls and is only replaced by a nearer Daddy.
		/// </summary>
		private void Update_DaddysNightmareMusic()
		{
			if (GameMode.instance is DaddysNightmare == false)
				return;

			// Calculate the state of the Daddy location
			babyInSameRoomAsDaddy = false;
			// Scans every active Daddy other than this baby for the nearest one and for any Daddy
			// in the same room.
			for (int i = 0; i < ActiveCharacters.Count; i++)
			{
				if (ActiveCharacters[i] != this && ActiveCharacters[i].characterType == CharacterType.Daddy)
				{
					// Calculate closest Daddy
					if (closestDaddy == null)
						closestDaddy = ActiveCharacters[i].transform;
					else
					{
						if (Vector3.Distance(ActiveCharacters[i].transform.position, transform.position) < Vector3.Distance(closestDaddy.position, transform.position))
						{
							closestDaddy = ActiveCharacters[i].transform;
						}
					}

					// Calculate closest Daddy
					if (closestDaddy != null)
						closestDaddyDistance = Vector3.Distance(closestDaddy.position, transform.position);

					if (ActiveCharacters[i].CurrentRoom == CurrentRoom)
						babyInSameRoomAsDaddy = true;
				}
			}

			// The nearest Daddy's distance drives this RTPC.
			SoundManager.SetRTPC(distanceSwitch, closestDaddyDistance);
			Update_DN_ChaseMusic();
		}
		Transform closestDaddy = null;
		float closestDaddyDistance;
		bool babyInSameRoomAsDaddy;
		bool playingChaseMusic;
		bool isPentaBaby;
		bool playingPentaBabyMusic = false;
		/// <summary>
		/// The drowning RTPC rises as oxygen falls: oxygen 30 gives 70. The mode switch follows the
		/// same priority as classic mode, without the ending, sleep or fire states.
		/// </summary>
		private void Update_PointParty()
		{
			if (GameMode.instance is Mayhem_Gamemode == false)
				return;

			SoundManager.SetRTPC(Character.BabyDrowning, 100 - stats.oxygen);

			if (GameMode.AlmostOver)
			{
				if (!almostOver)
				{
					SoundManager.SetSwitch(pointMusicTempo, MusicTempo.Baby_Fast_Tempo.ToString());
					almostOver = true;
				}
			}

			if (myVehicle && myVehicle is Bulldog)
			{
				if (((Bulldog)myVehicle).GetBlastingAway())
					SoundManager.SetSwitch(dogInteractiveSwitchGroup, Dog_Interactive.Diarrhea.ToString());
				else
					SoundManager.SetSwitch(dogInteractiveSwitchGroup, Dog_Interactive.Normal.ToString());
				SoundManager.SetSwitch(pointPartySwitch, Character.BabyInteractiveState.RidingDog.ToString());
			}
			else if (buffManager.ContainsBuff(typeof(SugarBuff)))
			{
				SoundManager.SetSwitch(pointPartySwitch, Character.BabyInteractiveState.Sugar.ToString());
			}
			else if (stats.IsFreezing())
			{
				SoundManager.SetSwitch(pointPartySwitch, Character.BabyInteractiveState.Cold.ToString());
			}
			else if (stats.sickness >= 20)
			{
				SoundManager.SetSwitch(pointPartySwitch, Character.BabyInteractiveState.Sick.ToString());
			}
			else
			{
				SoundManager.SetSwitch(pointPartySwitch, Character.BabyInteractiveState.Normal.ToString());
			}
		}
		/// <summary>
		/// Sends the PentaBaby start cue once. Chase cues are only sent when the same-room flag
		/// changes, which playingChaseMusic tracks. A PentaBaby changes its location switch instead
		/// of starting and stopping the chase music.
		/// </summary>
		private void Update_DN_ChaseMusic()
		{
			if (isPentaBaby && playingPentaBabyMusic == false)
			{
				SoundManager.SetSwitch(pentababyLocation, pentababyNotSameRoom, gameObject);
				PlaySound(DaddysNightmareEvents.DNMusic_Baby_Pentababy_Start.ToString());
				playingPentaBabyMusic = true;
			}

			if (babyInSameRoomAsDaddy)
			{
				if (!playingChaseMusic)
				{
					if (!isPentaBaby)
					{
						PlaySound(DaddysNightmareEvents.DNMusic_Baby_Chase_Start.ToString());
					}
					else
					{
						SoundManager.SetSwitch(pentababyLocation, pentababySameRoom, gameObject);
					}
					playingChaseMusic = true;
				}
			}
			else
			{
				if (playingChaseMusic)
				{
					if (!isPentaBaby)
					{
						PlaySound(DaddysNightmareEvents.DNMusic_Baby_Chase_Stop.ToString());
					}
					else
					{
						SoundManager.SetSwitch(pentababyLocation, pentababyNotSameRoom, gameObject);
					}
					playingChaseMusic = false;
				}
			}
		}
		/// <summary>
		/// Sends the instrument switch on every update, whether or not the dance state changed.
		/// </summary>
		private void Update_Dancing()
		{
			if (movement.IsDancing)
			{
				SoundManager.SetSwitch(babyInstrumentChangesSwitch, BabyInstrumentState.Dance.ToString());
			}
			else
			{
				SoundManager.SetSwitch(babyInstrumentChangesSwitch, BabyInstrumentState.Normal.ToString());
			}
		}
		/// <summary>
		/// Only sets the flag; Update_DN_ChaseMusic plays the start cue on its next run.
		/// </summary>
		public void PlayPentaBabyMusic()
		{
			isPentaBaby = true;
		}
		/// <summary>
		/// Posts the stop cue and clears the flag. It runs even when no PentaBaby music was
		/// started.
		/// </summary>
		public void StopPentaBabyMusic()
		{
			PlaySound(DaddysNightmareEvents.DNMusic_Baby_Pentababy_Stop.ToString());
			isPentaBaby = false;
		}

		/// <summary>
		/// Reacts only on the main owner's client. For a team game-over event, the first element of
		/// the custom data is the winning team, and player 0 plays the win or lose jingle.
		/// </summary>
		public override void OnEvent(ExitGames.Client.Photon.EventData eventData)
		{
			base.OnEvent(eventData);
			if (mainOwner != PhotonNetwork.LocalPlayer)
				return;

			if (eventData.Code == PhotonEvents.TEAM_GAME_OVER)
			{
				int team = (int)((object[])eventData.CustomData)[0];
				if (playerId == 0)
				{
					if (team == Team)
						SoundManager.PlaySound(babyWinJingle);
					else
						SoundManager.PlaySound(loseJingle);
				}
			}
		}
		/// <summary>
		/// Sends the switch only when the state changes. The field starts at the enum's zero value,
		/// so a first request for that same value sends nothing.
		/// </summary>
		void SetInteractiveState(Character.BabyInteractiveState newState)
		{
			if (babyInteractiveState == newState)
				return;

			babyInteractiveState = newState;
			SoundManager.SetSwitch(babyInteractiveSwitchGroup, babyInteractiveState.ToString());
		}
		/// <summary>
		/// No caching here; the switch is sent on every call.
		/// </summary>
		void SetDogInteractiveState(Character.Dog_Interactive newState)
		{
			SoundManager.SetSwitch(dogInteractiveSwitchGroup, newState.ToString());
		}
		void SetInstrumentState(BabyInstrumentState newState)
		{
			SoundManager.SetSwitch(babyInstrumentChangesSwitchGroup, BabyInstrumentStateStrings[(int)newState]);
		}
		#endregion
	}
}
