/*
 * Turns the character into a vehicle with four stacked duplicate baby models. On entry it spawns a
 * pentagram effect, chains the duplicates off chest bones at zero scale, and grows them one at a
 * time after a floating delay. Once the jiggle has settled, the entering state ends and the
 * controlling state starts. Each controlling frame copies locomotion parameters into the duplicate
 * animators and re-applies their offsets in late update, while the owning client polls four
 * abilities that share the sickness stat and block each other through the isSucking and
 * isFireBeaming flags. Suck, dash and beam flags, plus the beam end point, are streamed so that
 * remote copies run the same Start and Stop methods.
 */
using Photon.Pun;
using System;
using System.Collections.Generic;
using UnityEngine;
using Homebrew;
using WELVEREN;
using FIMSpace.Jiggling;

namespace WELVEREN
{
	/// <summary>
	/// The entering state ends when growing turns false, and ExitControllingStateCondition never
	/// ends the controlling state.
	/// </summary>
	public class Pentababy : Vehicle
	{
		#region Exposed Fields
		[Foldout("Pentababy Properties", true)]
		[SerializeField]
		protected RuntimeAnimatorController pentaBabyAnimatorController;
		[SerializeField]
		protected Transform mouthPosition;
		[SerializeField]
		private Material pentaBabyEyeMaterial;
		[SerializeField]
		private GameObject pentagramEffect;
		[SerializeField]
		private ParticleSystem enterEffect;
		[SerializeField]
		private ParticleSystem deathEffect;
		[SerializeField]
		private float gravity = -20.0f;

		// ABILITIES PROPERTIES
		[Foldout("Pentababy Ability Properties", true)]
		[SerializeField]
		[Header("Acid Ball")]
		private float acidBallCost = 20.0f;
		[SerializeField]
		private float acidBall_NextAcidTime = 0.0f;
		[SerializeField]
		private AcidBall acidBall_Prefab;
		[SerializeField]
		private string acidBall_Sound = "Pentababy_Acid_Spit";
		[SerializeField]
		private float acidBall_Cooldown = 0.5f;
		[SerializeField]
		private ParticleSystem acidSpitEffect;

		[SerializeField]
		[Header("Poo Dash")]
		private float pooDashCost = 20.0f;
		[SerializeField]
		private float pooDash_nextDashTime = 0.0f;
		[SerializeField]
		private bool isPooDashing = false;
		[SerializeField]
		private float pooDash_Power = 10.0f;
		[SerializeField]
		private float pooDash_Cooldown = 1.0f;
		[SerializeField]
		private string pooDash_Sound = "Pentababy_Poo_Dash";
		[SerializeField]
		private float pooDashTime = 1.0f;
		/// <summary>
		/// Time.time at which an active dash ends; after it CanPooDash returns false and
		/// StopPooDash runs.
		/// </summary>
		private float pooDashStopTime = 0.0f;

		[SerializeField]
		[Header("Suck")]
		private bool isSucking = false;
		[SerializeField]
		private ParticleSystem suckEffect;
		[SerializeField]
		private Transform suckZone;

		[SerializeField]
		[Header("Fire Beam")]
		private float fireBeam_Cost = 100.0f;
		[SerializeField]
		private ParticleSystem fireBeam_Effect;
		[SerializeField]
		private LayerMask fireBeam_HitLayer;
		[SerializeField]
		private string fireBeam_StopSound = "";
		[SerializeField]
		private float fireBeam_MaxRange = 50.0f;
		[SerializeField]
		private float fireBeamWaitTime = 1.5f;
		/// <summary>
		/// Not serialized; it is measured from the start of the beam, so the 1.5 s charge wait is
		/// part of it and the visible line lasts about 5 - 1.5 = 3.5 s.
		/// </summary>
		private float fireBeam_TotalTime = 5.0f;
		[SerializeField]
		private float fireBeam_MinSpawnDistance = 0.25f;
		[SerializeField]
		private bool isFireBeaming = false;
		[SerializeField]
		private bool fireBeam_LineActive = false;
		[SerializeField]
		private LineRenderer fireBeam_LineRenderer;
		/// <summary>
		/// Reused every frame: index 0 is the mouth and index 1 the beam end.
		/// </summary>
		private Vector3[] fireBeam_LinePositions = new Vector3[2];
		[SerializeField]
		private ParticleSystem fireBeam_LineStartEffect;
		[SerializeField]
		private ParticleSystem fireBeam_LineEndEffect;
		[SerializeField]
		private GameObject fire;
		/// <summary>
		/// A new fire is spawned only once the beam end has moved more than
		/// fireBeam_MinSpawnDistance from this point.
		/// </summary>
		private Vector3 lastFireSpawnPos = Vector3.zero;
		private float fireBeamTime = 0.0f;
		private RaycastHit raycastHit;
		[SerializeField]
		[Header("Note we do ticks per second so we do not rpc each frame")]
		private int ticksPerSecond = 4;
		[SerializeField]
		private float burnDamagePerTick = 5.0f;
		private float burnTimer = 0.0f;

		// DUPLICATE POSITIONING
		[Foldout("Duplicate Positioning", true)]
		[Header("General")]
		[SerializeField]
		private Vector3 rotOffset = new Vector3(-90.0f, 0.0f, 0.0f);
		[SerializeField]
		private Vector3 posOffset = new Vector3(0.08f, 0.08f, 0.0f);
		[SerializeField]
		private bool lateUpdatePositions = true;
		[Header("Base")]
		[SerializeField]
		private Vector3 baseRotOffset = new Vector3(-90.0f, 0.0f, 0.0f);
		[SerializeField]
		private Vector3 basePosOffset = new Vector3(0.08f, 0.08f, 0.0f);

		[Header("Individual Pieces")]
		[SerializeField]
		private float[] dupHeadWeight = new float[] { 0.0f, 0.0f, 0.0f, 1.0f };
		[SerializeField]
		private float[] dupBodyWeight = new float[] { 0.5f, 0.5f, 0.5f, 0.25f };
		[SerializeField]
		private float[] dupClampWeight = new float[] { 0.8f, 0.7f, 0.6f, 0.4f };

		[Header("Growth")]
		[SerializeField]
		private float individualGrowthTime = 1.0f;
		/// <summary>
		/// Index of the duplicate currently scaling up, and its 0-to-1 progress.
		/// </summary>
		private int growthIndex = 0;
		private float curGrowthTime = 0.0f;
		[SerializeField]
		private float floatingTime = 3.0f;
		[SerializeField]
		private float curFloatingTime = 0.0f;
		private bool growing = false;
		[SerializeField]
		private bool doneFloating = false;
		[SerializeField]
		private FJiggling_Active jiggler;



		#endregion

		#region Non-Exposed Fields
		/// <summary>
		/// Animator float names that are read from the character and written to every duplicate
		/// animator.
		/// </summary>
		public static string MOVE_X = "MoveX";
		public static string MOVE_Y = "MoveY";
		public static string SPEED = "Speed";
		public static string MOVE_Z = "MoveZ";
		/// <summary>
		/// These three lists are filled together in SpawnPentababy, so the same index refers to the
		/// same duplicate in each.
		/// </summary>
		private List<BabyMesh> duplicateBabyMesh = new List<BabyMesh>();
		private List<Animator> pentaBabyAnimators = new List<Animator>();
		private List<Transform> duplicateTransforms = new List<Transform>();
		private string spawnEvent = "Evil_Box_Pentababy_Spawn";
		private string pentababyCry = "Pentababy_Cry";
		private string pentababy_Laugh = "Pentababy_Laugh";
		private string startSuckingSound = "Pentababy_Start_Sucking";
		private string stopSuckingSound = "Pentababy_Stop_Sucking";
		private string pentababy_Fire_Charge_Up_Start = "Pentababy_Fire_Charge_Up_Start";
		private string pentababy_Fire_Beam_Stop = "Pentababy_Fire_Beam_Stop";
		private string pentababy_Fire_Charge_Up_Stop = "Pentababy_Fire_Charge_Up_Stop";
		private string pentababy_Fire_Beam_Start = "Pentababy_Fire_Beam_Start";
		#endregion

		#region Properties
		public bool Growing { get { return growing; } }
		#endregion

		#region Virtual Methods
		protected override void InitializeVehicleControls()
		{
			// The two arrays pair by index, matching the inputs read in the Can checks:
			// actionDown, throwButtonHeld, dropDown and interactHeld.
			vehicleMessages = new string[] { "Acid Blast", "Consume", "Doo Doo Dash", "Fire Beam" };
			vehicleControls = new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop, GameControlSprite.Control.Interact };
		}

		protected override void EnterEnteringState()
		{
			base.EnterEnteringState();

			// Spawn pentagram
			pentagramEffect = GameObject.Instantiate(pentagramEffect, transform.position, pentagramEffect.transform.rotation);
			// Setting growing starts the float timer and keeps ExitEnteringStateCondition false
			// until growth finishes.
			growing = true;

			SpawnPentababy();
			// Any held item is dropped; the null-conditional skips this when nothing is held.
			GetCharacter().inventory.curItem?.Drop();

			SoundManager.SetSwitch("Skins", "Baby_Daddys_Nightmare", GetCharacter().gameObject);

			GetCharacter().animController.SetTrigger("PentaBabyGrow");
			myCharacter.animController.SetBool("PentaBaby", true);

			PlaySound(spawnEvent);

			(GetCharacter() as Baby).PlayPentaBabyMusic();
		}

		protected override void UpdateEnteringState()
		{
			base.UpdateEnteringState();
			// Floating runs first so that doneFloating can start growth in the same frame.
			Update_Floating();
			Update_GrowPentaBaby();
		}

		protected override bool ExitEnteringStateCondition()
		{
			return !growing;
		}

		protected override void ExitEnteringState()
		{
			base.ExitEnteringState();
			// The pentagram instance is destroyed when entering ends.
			enterEffect.Play();
			Destroy(pentagramEffect);
		}

		/// <summary>
		/// Makes sure the death and respawn branch runs only once.
		/// </summary>
		bool appliedRespawn = false;
		public override void ExitVehicle(bool forceExitImmediately = false)
		{
			// The method acts only when health is zero or below and the mode is DaddysNightmare;
			// base.ExitVehicle is not called here.
			if (GetCharacter().stats.health <= 0.0f && !appliedRespawn && GameMode.instance && GameMode.instance is DaddysNightmare)
			{
				appliedRespawn = true;

				(GameMode.instance as DaddysNightmare).RespawnEvilBox();

				myCharacter.transform.parent = HierarchyManager.PlayerObjects;
				myCharacter.iKController.gameObject.SetActive(false);
				myCharacter.ragdoll.puppetMaster.gameObject.SetActive(false);
				deathEffect.gameObject.SetActive(true);

				// The death effect is reparented before this object is deactivated, so it keeps
				// playing; as a child it would be disabled with its parent.
				deathEffect.transform.parent = HierarchyManager.Effects;
				deathEffect.Play();

				gameObject.SetActive(false);
			}
		}

		protected override void EnterControllingState()
		{
			base.EnterControllingState();

			GetCharacter().SetProneMovementSpeedMultiplier(1.0f);
			myCharacter.animController.SetBool("PentaBabyMovement", true);

			if (GameMode.instance && GameMode.instance is DaddysNightmare)
				(GameMode.instance as DaddysNightmare).SetPentaBaby(this);
		}

		protected override void UpdateControllingState()
		{
			base.UpdateControllingState();
			UpdatePentaBabyAnimators();
			Update_Abilities();

			// The character's local rotation is reset every frame so it stays aligned with the
			// vehicle root.
			GetCharacter().transform.localRotation = Quaternion.identity;
		}

		protected override bool ExitControllingStateCondition()
		{
			// Leaving the controlling state relies on ExitVehicle.
			return false;
		}

		protected override void VehicleLateUpdate()
		{
			base.VehicleLateUpdate();
			LateUpdatePentaBabyAnimators();
		}

		protected override void VehicleFixedUpdate()
		{
			base.VehicleFixedUpdate();
			// Adds a downward acceleration of 20 units/s² on each physics step; Acceleration mode
			// ignores mass.
			GetRigidbody().AddForce(Vector3.up * gravity, ForceMode.Acceleration);
		}
		#endregion

		#region Duplicates
		private List<FJiggling_Active> jigglers = new List<FJiggling_Active>();

		/// <summary>
		/// Builds a chain of duplicates: the first is parented to the character's chest and each
		/// later one to the previous duplicate's chest bone.
		/// </summary>
		private void SpawnPentababy()
		{
			Transform prevParent = null;
			// The jiggle starts at frequency 50, and Update_GrowPentaBaby damps it and then
			// disables it.
			jiggler = GetCharacter().animController.gameObject.AddComponent<FJiggling_Active>(); jiggler.enabled = true;
			jiggler.JiggleFrequency = 50.0f;
			jiggler.JiggleTiltValue = 2.0f;
			myCharacter.modelSwapper.GetBabyMesh().SetEyeMaterial(pentaBabyEyeMaterial);
			for (int i = 0; i < 4; i++)
			{
				Transform t = myCharacter.modelSwapper.GetDuplicateCharacterModel();
				t.parent = prevParent != null ? prevParent.GetComponentInChildren<Animator>().GetBoneTransform(HumanBodyBones.Chest) : myCharacter.animController.GetBone(HumanBodyBones.Chest);
				prevParent = t;
				duplicateBabyMesh.Add(t.GetComponent<BabyMesh>());
				// Applies the eye material to the mesh that was just added, at the last index.
				duplicateBabyMesh[duplicateBabyMesh.Count - 1].SetEyeMaterial(pentaBabyEyeMaterial);
				Animator anim = t.GetComponentInChildren<Animator>();
				anim.runtimeAnimatorController = pentaBabyAnimatorController;

				// Position logic
				if (i == 0)
				{
					// The bottom duplicate uses the base offsets and the rest use the stacked
					// offsets; LateUpdatePentaBabyAnimators re-applies the same formulas.
					prevParent.localPosition = basePosOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_Base_PosOffset;
					prevParent.localRotation = Quaternion.Euler(baseRotOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_Base_RotOffset);
				}
				else
				{
					prevParent.localPosition = posOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_PosOffset;
					prevParent.localRotation = Quaternion.Euler(rotOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_RotOffset);
				}

				pentaBabyAnimators.Add(anim);
				duplicateTransforms.Add(prevParent);
				// Zero scale hides the duplicate until Update_GrowPentaBaby scales it up.
				prevParent.localScale = Vector3.zero;

				PentababyAnimator newAnimator = anim.gameObject.AddComponent<PentababyAnimator>();
				newAnimator.SetFollowCharacterForward();
				newAnimator.SetWeights(dupClampWeight[i], dupBodyWeight[i], dupHeadWeight[i]);

				// The fourth, top duplicate carries the mouth point, so acid balls and the beam
				// start at its head; it does not get the PentaBaby bool.
				if (i >= 3)
				{
					mouthPosition.transform.parent = anim.GetBoneTransform(HumanBodyBones.Head);
					mouthPosition.transform.localPosition = Vector3.zero;
					mouthPosition.transform.localRotation = Quaternion.Euler(GetCharacter().modelSwapper.GetBabyMesh().MouthRotOffset);
					mouthPosition.transform.localScale = Vector3.one;
				}
				else
				{
					anim.SetBool("PentaBaby", true);
				}

				if (i < 3)
				{
					newAnimator.ReverseDirection = true;
				}
				newAnimator.Set(myCharacter, this);

				// Leg bones are shrunk to 0.001 rather than zero.
				anim.GetBoneTransform(HumanBodyBones.LeftUpperLeg).transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
				anim.GetBoneTransform(HumanBodyBones.RightUpperLeg).transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
			}
		}
		#endregion

		#region Growing
		/// <summary>
		/// Counts only while growing; with floatingTime 3, doneFloating is set after about 3 s.
		/// </summary>
		private void Update_Floating()
		{
			if (!growing)
				return;
			curFloatingTime += Time.deltaTime;
			if (curFloatingTime > floatingTime)
			{
				doneFloating = true;
			}
		}

		/// <summary>
		/// Each duplicate scales from 0 toward 1 over individualGrowthTime, then snaps to 0.9 and
		/// the next one starts, so with the defaults four duplicates take about 4 s. After that,
		/// the jiggle frequency is lerped toward 0 at rate deltaTime*2; at 60 fps, 50 drops below 1
		/// in about 115 frames (roughly 1.9 s). The jiggler is then disabled and growing is
		/// cleared.
		/// </summary>
		private void Update_GrowPentaBaby()
		{
			if (!doneFloating)
				return;

			if (growthIndex >= pentaBabyAnimators.Count)
			{
				if (jiggler.JiggleFrequency <= 1)
				{
					jiggler.enabled = false;
					growing = false;
					Debug.Log("DONE GROWING!");
					return;
				}
				jiggler.JiggleFrequency = Mathf.Lerp(jiggler.JiggleFrequency, 0, Time.deltaTime * 2);
				return;
			}

			// The cry plays only if growing was false on arrival.
			if (!growing)
				PlaySound(pentababyCry);

			growing = true;
			// The scale uses the progress from before this frame's increment, and Lerp clamps
			// progress above 1.
			duplicateTransforms[growthIndex].localScale = Vector3.Lerp(Vector3.zero, Vector3.one, curGrowthTime);
			curGrowthTime += Time.deltaTime / individualGrowthTime;
			if (curGrowthTime > 1.0f)
			{
				duplicateTransforms[growthIndex].localScale = new Vector3(0.9f, 0.9f, 0.9f);
				growthIndex += 1;
				curGrowthTime = 0.0f;
			}
		}

		private void ResetMe()
		{
		}
		#endregion

		#region Late Update
		/// <summary>
		/// Copies the character's four locomotion floats into every duplicate each frame so that
		/// they animate in step.
		/// </summary>
		private void UpdatePentaBabyAnimators()
		{
			for (int i = 0; i < pentaBabyAnimators.Count; i++)
			{
				pentaBabyAnimators[i].SetFloat(MOVE_X, myCharacter.animController.GetFloat(MOVE_X));
				pentaBabyAnimators[i].SetFloat(MOVE_Y, myCharacter.animController.GetFloat(MOVE_Y));
				pentaBabyAnimators[i].SetFloat(MOVE_Z, myCharacter.animController.GetFloat(MOVE_Z));
				pentaBabyAnimators[i].SetFloat(SPEED, myCharacter.animController.GetFloat(SPEED));
			}
		}

		/// <summary>
		/// Every late update, re-applies the mouth rotation, skin colour and offsets from the
		/// current BabyMesh.
		/// </summary>
		private void LateUpdatePentaBabyAnimators()
		{
			if (GetCharacter() == null)
				return;

			if (!lateUpdatePositions)
				return;

			mouthPosition.transform.localRotation = Quaternion.Euler(GetCharacter().modelSwapper.GetBabyMesh().MouthRotOffset);
			for (int i = 0; i < pentaBabyAnimators.Count; i++)
			{
				duplicateBabyMesh[i].SetSkinColor(GetCharacter().skinControl.GetCurColor());
				// Direction logic

				// If the first one we just need to rotate it normally
				if (i == 0)
				{
					duplicateTransforms[i].localPosition = basePosOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_Base_PosOffset;
					duplicateTransforms[i].transform.localRotation = Quaternion.Euler(baseRotOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_Base_RotOffset);
					continue;
				}
				duplicateTransforms[i].transform.localPosition = posOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_PosOffset;
				duplicateTransforms[i].transform.localRotation = Quaternion.Euler(rotOffset + GetCharacter().modelSwapper.GetBabyMesh().PentaBaby_RotOffset);
			}
		}
		#endregion

		#region Abilities
		private void Update_Abilities()
		{
			// Abilities are polled only on the owner; other clients follow through ReadStream, and
			// acid balls through the RPC.
			if (!myCharacter.phoView.IsMine) return;
			if (CanShootAcidBall())
				ShootAcidBall();

			// While a dash lasts, StartPooDash runs every frame and adds force each time; when
			// CanPooDash turns false, StopPooDash starts the cooldown.
			if (CanPooDash())
			{
				StartPooDash();
			}
			else
				StopPooDash();


			if (CanSuck())
			{
				StartSuck();
			}
			else
				StopSuck();

			if (CanFireBeam())
			{
				StartFireBeam();
			}
			else
				StopFireBeam();
		}

		/// <summary>
		/// Beam progress runs here on every client, because StartFireBeam only sets flags and the
		/// timer.
		/// </summary>
		public override void PostStretchLateUpdate()
		{
			if (GetCharacter())
				PostStretchFireBeam();
		}
		#region Acid Ball
		/// <summary>
		/// Acid is blocked while beaming or sucking, during the cooldown, or when sickness is below
		/// the cost.
		/// </summary>
		private bool CanShootAcidBall()
		{
			if (isFireBeaming)
				return false;
			if (isSucking)
				return false;
			if (Time.time < acidBall_NextAcidTime)
				return false;
			if (GetCharacter().stats.sickness < acidBallCost)
				return false;
			return GetCharacter().controls.actionDown;
		}

		private void ShootAcidBall()
		{
			GetCharacter().ChangeSickness(-acidBallCost);
			// Launch force is camera forward times 5 plus up times 2; for a level forward of
			// (0,0,1) this gives (0,2,5). The RPC goes to all clients so each spawns its own ball.
			phoView.RPC("ShootAcidBallRPC", RpcTarget.All, GetCharacter().cameras.GetCurrentTransform().forward * 5.0f + Vector3.up * 2.0f);
			acidBall_NextAcidTime = Time.time + acidBall_Cooldown;
		}

		[PunRPC]
		private void ShootAcidBallRPC(Vector3 force)
		{
			acidSpitEffect.Play();
			PlaySound(acidBall_Sound);
			AcidBall tempBall = Instantiate(acidBall_Prefab, mouthPosition.position, Quaternion.identity).GetComponent<AcidBall>();
			tempBall.OnInstantiate(force);
			// The ball ignores this vehicle's colliders so it does not hit its shooter.
			tempBall.IgnoreColliders(colliders.colliders);
		}
		#endregion

		#region Poo Dash
		/// <summary>
		/// A running dash continues until pooDashStopTime; a new one needs the cooldown passed,
		/// enough sickness and dropDown.
		/// </summary>
		private bool CanPooDash()
		{
			if (isPooDashing)
			{
				if (Time.time > pooDashStopTime)
					return false;
				return true;
			}
			if (Time.time < pooDash_nextDashTime)
				return false;
			if (GetCharacter().stats.sickness < pooDashCost)
				return false;
			return myCharacter.controls.dropDown;
		}

		private void StartPooDash()
		{
			if (!isPooDashing)
			{
				GetCharacter().ChangeSickness(-pooDashCost);
				PlaySound(pooDash_Sound);
				PlaySound(pentababy_Laugh);
				GetCharacter().effector.PlayEffector(Effects.EffectType.Fart, -1.0f);
				GetCharacter().effector.DooDooDashStart();
				pooDashStopTime = Time.time + pooDashTime;
				isPooDashing = true;
			}

			// Pushes opposite the hips' right axis, flattened by RemoveY; with power 10, each call
			// adds 10 units/s of velocity.
			GetRigidbody().AddForce(GetCharacter().animController.GetBone(HumanBodyBones.Hips).right.RemoveY() * -pooDash_Power, ForceMode.VelocityChange);
		}

		private void StopPooDash()
		{
			if (isPooDashing)
			{
				pooDash_nextDashTime = Time.time + pooDash_Cooldown;
				GetCharacter().effector.DooDooDashStop();
				isPooDashing = false;
			}
		}
		#endregion

		#region Fire Beam
		/// <summary>
		/// Sickness and interactHeld are checked only to start; once started, the beam runs until
		/// fireBeamTime reaches fireBeam_TotalTime, and sucking blocks it.
		/// </summary>
		private bool CanFireBeam()
		{
			if (isSucking)
				return false;
			if (!isFireBeaming)
			{
				if (GetCharacter().stats.sickness < fireBeam_Cost)
					return false;
				return myCharacter.controls.interactHeld;
			}
			return fireBeam_TotalTime > fireBeamTime;
		}

		private void StartFireBeam()
		{
			if (!isFireBeaming)
			{
				// The burn timer starts at one tick (0.25 s), so the first damage waits at least
				// that long.
				burnTimer = 1 / (float)ticksPerSecond;
				PlaySound(pentababy_Fire_Charge_Up_Start);
				GetCharacter().ChangeSickness(-fireBeam_Cost);
				fireBeam_Effect.Play();
				isFireBeaming = true;
				fireBeamTime = 0.0f;
			}
		}

		private void PostStretchFireBeam()
		{
			if (isFireBeaming)
				fireBeamTime += Time.deltaTime;
			// The line, raycast and fire spawning begin only after the charge wait (1.5 s).
			if (isFireBeaming && fireBeamTime > fireBeamWaitTime)
			{
				if (!fireBeam_LineActive)
				{
					fireBeam_LineActive = true;
					// Raycasts before SetUpLineRenderer so the first end point is current.
					Update_RayCast();
					SetUpLineRenderer();
					PlaySound(pentababy_Fire_Beam_Start);
					PlaySound(pentababyCry);
				}
				Update_RayCast();
				Update_LinePositions();
				Update_StreamEffects();
				Update_FireSpawnLogic();
			}
		}

		private void StopFireBeam()
		{
			if (isFireBeaming)
			{
				fireBeam_Effect.Stop();
				PlaySound(fireBeam_StopSound);
				isFireBeaming = false;
				ClearFireBeamEffects();
				PlaySound(pentababy_Fire_Beam_Stop);
				PlaySound(pentababy_Fire_Charge_Up_Stop);
			}
		}

		private void ClearFireBeamEffects()
		{
			fireBeam_LineActive = false;
			fireBeam_LineRenderer.enabled = false;
			if (fireBeam_LineStartEffect)
			{
				fireBeam_LineStartEffect.Clear();
				fireBeam_LineStartEffect.Stop();
			}
			if (fireBeam_LineEndEffect)
			{
				fireBeam_LineEndEffect.Clear();
				fireBeam_LineEndEffect.Stop();
			}
		}

		private void Update_FireSpawnLogic()
		{
			// With the 0.25 minimum, an end that has moved 0.3 from the last spawn creates a new
			// fire.
			if (Vector3.Distance(lastFireSpawnPos, fireBeam_LineEndEffect.transform.position) > fireBeam_MinSpawnDistance)
			{
				lastFireSpawnPos = fireBeam_LineEndEffect.transform.position;
				FirePool.instance.CreatePooledFire(GetCharacter(), fireBeam_LineEndEffect.transform.position, default, default);
			}
		}

		/// <summary>
		/// Non-owners return here, so raycastHit and damage are only updated on the owner.
		/// </summary>
		private void Update_RayCast()
		{
			if (!phoView.IsMine)
				return;

			// Own ragdoll and vehicle colliders are turned off around the ray so it cannot hit
			// this character, then restored.
			GetCharacter().ragdoll.SetRagdollCollidersActive(false);
			colliders.Deactivate();
			Physics.Raycast(myCharacter.cameras.GetCurrentPosition(), myCharacter.cameras.GetForwardVector(), out raycastHit, fireBeam_MaxRange, fireBeam_HitLayer);
			colliders.Activate();
			GetCharacter().ragdoll.SetRagdollCollidersActive(true);

			// The timer counts down every frame and is reset only when damage is dealt, so a hit
			// after a miss can apply damage at once.
			burnTimer -= Time.deltaTime;

			if (burnTimer <= 0 && raycastHit.collider && raycastHit.collider.tag == WELVEREN.Character.CHARACTER_TAG)
			{
				Debug.Log("Hit a character!!!!");
				CharacterCollider charCollider = raycastHit.collider.gameObject.GetComponent<CharacterCollider>();
				if (charCollider)
				{
					var characterHit = charCollider.GetCharacter();

					if (characterHit is Daddy)
					{
						burnTimer = 1 / (float)ticksPerSecond;
						// Damage goes to the hit character's owner along with this view ID;
						// SetOnFire is sent only if no FireBuff is present.
						characterHit.phoView.RPC("ChangeHealth", characterHit.phoView.Owner, -burnDamagePerTick, myCharacter.phoView.ViewID);
						if (!characterHit.buffManager.ContainsBuff(typeof(FireBuff)))
							characterHit.phoView.RPC("SetOnFire", RpcTarget.All, 10.0f);
					}
				}
			}
		}

		private void SetUpLineRenderer()
		{
			fireBeam_LineRenderer.positionCount = 2;
			Update_LinePositions();
			fireBeam_LineRenderer.enabled = true;
		}

		private void Update_LinePositions()
		{
			// Start Position
			fireBeam_LinePositions[0] = mouthPosition.position;

			// End Position logic
			if (phoView.IsMine)
			{
				fireBeam_LinePositions[1] = GetRaycastHitPos();
			}
			else
			{
				// Remote clients ease toward the streamed end point, covering about deltaTime*4 of
				// the gap each frame.
				fireBeam_LinePositions[1] = Vector3.Lerp(fireBeam_LinePositions[1], networkBeamPos, Time.deltaTime * 4);
			}

			fireBeam_LineRenderer.SetPositions(fireBeam_LinePositions);
		}

		private Vector3 GetRaycastHitPos()
		{
			if (raycastHit.collider != null)
				return raycastHit.point;
			// On a miss, the end is full range along the mouth's forward axis.
			return mouthPosition.position + mouthPosition.forward * fireBeam_MaxRange;
		}

		private void Update_StreamEffects()
		{
			if (fireBeam_LineStartEffect)
			{
				fireBeam_LineStartEffect.transform.position = mouthPosition.position;
				fireBeam_LineStartEffect.Play();
				// The effect is advanced by hand with Simulate, including children and without
				// restarting.
				fireBeam_LineStartEffect.Simulate(Time.deltaTime, true, false);
			}
			if (fireBeam_LineEndEffect)
			{
				if (phoView.IsMine)
				{
					fireBeam_LineEndEffect.transform.position = GetRaycastHitPos();
				}
				else
				{
					fireBeam_LineEndEffect.transform.position = Vector3.Lerp(fireBeam_LineEndEffect.transform.position, networkBeamPos, Time.deltaTime * 4);
				}
				fireBeam_LineEndEffect.Play();
				fireBeam_LineEndEffect.Simulate(Time.deltaTime, true, false);
			}
		}
		#endregion

		#region Suck
		private bool CanSuck()
		{
			if (isFireBeaming)
				return false;
			return GetCharacter().controls.throwButtonHeld;
		}

		private void StartSuck()
		{
			if (!isSucking)
			{
				PlaySound(startSuckingSound);
				isSucking = true;
				suckZone.gameObject.SetActive(true);
				suckEffect.Play();
			}
		}

		private void StopSuck()
		{
			if (isSucking)
			{
				PlaySound(stopSuckingSound);
				isSucking = false;
				suckEffect.Stop();
				suckZone.gameObject.SetActive(false);
			}
		}
		#endregion
		#endregion

		#region Network
		/// <summary>
		/// Write order must match ReadStream: suck, dash and beam flags, then the hit position only
		/// while beaming.
		/// </summary>
		protected override void WriteStream(PhotonStream stream)
		{
			base.WriteStream(stream);
			stream.SendNext(isSucking);
			stream.SendNext(isPooDashing);
			stream.SendNext(isFireBeaming);
			if (isFireBeaming)
			{
				stream.SendNext(GetRaycastHitPos());
			}
		}

		/// <summary>
		/// Last beam end received from the owner, used by remote clients for the line and end
		/// effect.
		/// </summary>
		private Vector3 networkBeamPos = Vector3.zero;
		protected override void ReadStream(PhotonStream stream)
		{
			base.ReadStream(stream);

			// Sucking over network
			bool sucking = (bool)stream.ReceiveNext();
			if (sucking && !isSucking)
				StartSuck();
			else if (!sucking && isSucking)
				StopSuck();

			// Poo Dashing over network
			bool pooDash = (bool)stream.ReceiveNext();
			// On a remote client, StartPooDash also deducts sickness, plays the sounds and applies
			// one push.
			if (pooDash && !isPooDashing)
				StartPooDash();
			else if (!pooDash && isPooDashing)
				StopPooDash();

			// Fire beam over network
			bool fireBeam = (bool)stream.ReceiveNext();
			// Repeated StartFireBeam calls do nothing after the first because of the isFireBeaming
			// guard.
			if (fireBeam)
				StartFireBeam();
			else if (!fireBeam && isFireBeaming)
				StopFireBeam();
			// The vector is read only when the flag is true, matching the conditional write.
			if (fireBeam)
			{
				networkBeamPos = (Vector3)stream.ReceiveNext();
			}
		}
		#endregion
	}
}
