/*
 * Drives one character's PuppetMaster ragdoll through a small state machine (none, soft,
 * ragdolling, get-up, dead) and blends the puppet's mapping, pin, muscle weight, damper and spring
 * values between presets for each state. Ragdoll is a plain serializable class, so Unity does not
 * call its Update, FixedUpdate or LateUpdate itself: the owning character must call them, and Set
 * must run first because nearly every method reads myCharacter. Update advances the active preset
 * and chooses transitions, FixedUpdate keeps the character's rigidbody following the ragdoll root
 * and adds spin, and SetRagdollState does each state's entry work once per change. The timers in
 * this class are shared between Play, PlayWithForce, Update and SetRagdollState.
 */
namespace WELVEREN
{
/// <summary>
/// Serializable so that its presets and settings are stored with the owning component and edited in
/// the inspector.
/// </summary>
[System.Serializable]
public class Ragdoll
{
	/// <summary>
	/// Update and SetRagdollState act only on NONE, SoftRagdolling, Ragdolling, GetUp and Dead;
	/// setting any other value just stores it and resets noneTimer.
	/// </summary>
	public enum RagdollState
	{
		NONE = 0,
		SoftRagdolling = 1,
		Ragdolling = 2,
		GetUp = 3,
		ResettingCamera = 4,
		ResettingTransform = 5,
		Complete = 6,
		Dead = 7,
		Shocking = 8
	}

	/// <summary>
	/// Only Disabled is checked, in SetPuppetMasterMode, where it turns a request for Active mode
	/// into Kinematic.
	/// </summary>
	public enum PlayerRagdollSetting
	{
		Default = 0,
		Active = 1,
		Disabled = 2
	}

	public RootMotion.Dynamics.PuppetMaster puppetMaster;

	/// <summary>
	/// Change this only through SetRagdollState, so that the entry work for the new state runs.
	/// </summary>
	[UnityEngine.SerializeField]
	[Homebrew.Foldout("Debug", false)]
	private Ragdoll.RagdollState ragdollState;

	[UnityEngine.SerializeField]
	private Ragdoll.PlayerRagdollSetting playerRagdollSetting;

	[UnityEngine.SerializeField]
	private bool moveBody;

	/// <summary>
	/// Counts down while Ragdolling; Play and PlayWithForce set it, AddToRagdollTimer extends it,
	/// and non-forced requests shorter than what remains are rejected.
	/// </summary>
	private float ragdollTimer;

	private float getUpTimer;

	private float lastGotUpTime;

	/// <summary>
	/// Minimum time spent in Ragdolling before the settle checks in Update begin; Play sets it to
	/// the requested time and ResetTime sets it to zero.
	/// </summary>
	private float maxRagdollTime= 1f;

	/// <summary>
	/// Length of the window after entering NONE, Ragdolling or GetUp during which non-forced Play
	/// and PlayWithForce calls on a living Daddy are ignored.
	/// </summary>
	private float ragdollImmuneTime= 0.5f;

	/// <summary>
	/// Filled by AddRagdollInWaterTime and cleared on entering Ragdolling; at one second, with
	/// health above zero, Update returns the ragdoll to NONE.
	/// </summary>
	private float ragdollInWaterTime;

	[UnityEngine.HideInInspector]
	public Character myCharacter;

	/// <summary>
	/// Each preset drives the puppet for one state: animated for NONE and GetUp, soft for
	/// SoftRagdolling, physics for Ragdolling and dead for Dead.
	/// </summary>
	[UnityEngine.SerializeField]
	private Ragdoll.RagdollWeightPreset animatedRagdollWeightPreset;

	[UnityEngine.SerializeField]
	private Ragdoll.RagdollWeightPreset getUpRagdollWeightPreset;

	[UnityEngine.SerializeField]
	private Ragdoll.RagdollWeightPreset softRagdollWeightPreset;

	[UnityEngine.SerializeField]
	private Ragdoll.RagdollWeightPreset physicsRagdollWeightPreset;

	[UnityEngine.SerializeField]
	private Ragdoll.RagdollWeightPreset shockRagdollWeightPreset= new Ragdoll.RagdollWeightPreset(1f, 0.1f, 0.1f, 5f, 25f);

	[UnityEngine.SerializeField]
	private Ragdoll.RagdollWeightPreset deadRagdollWeightPreset= new Ragdoll.RagdollWeightPreset(1f, 0f, 0f, 5f, 5f);

	public Buff trippedBuff;

	private float nextRagdollTime;

	public UnityEngine.Collider[] ragdollColliders;

	/// <summary>
	/// Seconds spent in the current Ragdolling state, compared with maxRagdollTime.
	/// </summary>
	private float ragdollMaxTimer;

	private float lastY;

	/// <summary>
	/// Both offsets are overwritten in Set with the same measured distance; GetYOffset picks one by
	/// character type.
	/// </summary>
	private float babyYOffset= 0.15f;

	private float daddyYOffset= 1f;

	/// <summary>
	/// Signed height of the ragdoll root above the character; for example 0.4 with a localScale.x
	/// of 2 makes GetRagdollRootOffset return 0.8.
	/// </summary>
	private float ragdollRootYOffset;

	/// <summary>
	/// Grows by 10 per second in FixedUpdate while Ragdolling, so the lerp from ragdollEntryPos
	/// reaches the root after 0.1 s; the Dead state reuses whatever value it reached.
	/// </summary>
	private float ragdollOffsetTimer;

	/// <summary>
	/// After the minimum time, the root must stay below 1 m/s for this long without a break; any
	/// faster frame refills ragdollSettleTimer.
	/// </summary>
	private float ragdollSettleTime= 0.25f;

	private float ragdollSettleTimer= 0.25f;

	private UnityEngine.Vector3 targetPos;

	private float canRagdollTime;

	/// <summary>
	/// While true, ReceivedNetworkRagdollState ignores incoming states; rpcedLength starts at zero,
	/// so the first Update clears it.
	/// </summary>
	private bool wasRPCed= true;

	/// <summary>
	/// A pending force from PlayWithForce, applied once in Update when the puppet reports Active
	/// mode during Ragdolling, then cleared.
	/// </summary>
	private bool playWithForce;

	private UnityEngine.Vector3 playWithForce_FORCE;

	public static int RAGDOLL_LAYER= 12;

	/// <summary>
	/// Character position when Ragdolling began; FixedUpdate lerps the rigidbody from here to the
	/// ragdoll root.
	/// </summary>
	private UnityEngine.Vector3 ragdollEntryPos= UnityEngine.Vector3.zero;

	/// <summary>
	/// Flat direction chosen on entering GetUp; Update turns the character toward it.
	/// </summary>
	private UnityEngine.Vector3 targetGetUpDirection= UnityEngine.Vector3.zero;

	/// <summary>
	/// Reset by every SetRagdollState call, even one for the current state, and grows only while in
	/// NONE.
	/// </summary>
	private float noneTimer;

	private float rpcedTimer;

	private float rpcedLength;

	private UnityEngine.RaycastHit hit;

	public Ragdoll.RagdollState RagdollingState
	{
		get
		{
			return this.ragdollState;
		}
	}

	/// <summary>
	/// The preset timer keeps growing after a blend finishes, so callers can see values above 1.
	/// </summary>
	public float PhysicsRagdollWeightPresetBlendTime()
	{
		return this.physicsRagdollWeightPreset.GetBlendTime();
	}

	/// <summary>
	/// Links this ragdoll and all presets to the character before SnapTo, because the presets write
	/// through myCharacter.ragdoll.puppetMaster, which must therefore be this puppet. The spring
	/// and damper set here are replaced at once by the animated preset's targets.
	/// </summary>
	public void Set(Character newCharacter)
	{
		this.myCharacter = newCharacter;
		this.puppetMaster.muscleSpring= 250f;
		this.puppetMaster.muscleDamper= 125f;
		this.myCharacter.StartCoroutine(this.SetJoints());
		this.animatedRagdollWeightPreset.Set(this.myCharacter);
		this.physicsRagdollWeightPreset.Set(this.myCharacter);
		this.getUpRagdollWeightPreset.Set(this.myCharacter);
		this.deadRagdollWeightPreset.Set(this.myCharacter);
		this.shockRagdollWeightPreset.Set(this.myCharacter);
		this.softRagdollWeightPreset.Set(this.myCharacter);
		this.animatedRagdollWeightPreset.SnapTo();
		this.puppetMaster.mode= RootMotion.Dynamics.PuppetMaster.Mode.Kinematic;
		this.puppetMaster.state= RootMotion.Dynamics.PuppetMaster.State.Alive;
		// Measured as an absolute distance, for example root at y 1.3 and character at y 0.5 gives
		// 0.8 for both offsets.
		this.daddyYOffset = this.babyYOffset = UnityEngine.Mathf.Abs(this.myCharacter.bodyParts.ragdollRoot.transform.position.y - this.myCharacter.transform.position.y);
		this.ragdollColliders = this.puppetMaster.GetComponentsInChildren<UnityEngine.Collider>();
		this.SetRagdollRootOffset();
		// Colliders start as triggers so the animated puppet does not push against the world;
		// entering Ragdolling makes them solid.
		this.SetRagdollCollidersAsTrigger(true);
		this.IgnoreMyCharactersColliders();
	}

	/// <summary>
	/// Waits one second, then sets zero-tolerance world-space projection on every muscle joint,
	/// plus zero drag and 0.05 angular drag on each joint's rigidbody.
	/// </summary>
	private System.Collections.IEnumerator SetJoints()
	{
		yield return new UnityEngine.WaitForSeconds(1f);
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			this.puppetMaster.muscles[i].joint.projectionMode= UnityEngine.JointProjectionMode.PositionAndRotation;
			this.puppetMaster.muscles[i].joint.configuredInWorldSpace= true;
			this.puppetMaster.muscles[i].joint.projectionAngle= 0f;
			this.puppetMaster.muscles[i].joint.projectionDistance= 0f;
			this.puppetMaster.muscles[i].joint.GetComponent<UnityEngine.Rigidbody>().drag= 0f;
			this.puppetMaster.muscles[i].joint.GetComponent<UnityEngine.Rigidbody>().angularDrag= 0.05f;
		}
	}

	/// <summary>
	/// Each branch handles one state per frame; a state change made inside a branch takes effect in
	/// full from the next call.
	/// </summary>
	public void Update()
	{
		if (this.wasRPCed)
		{
			this.rpcedTimer += UnityEngine.Time.deltaTime;
			if (this.rpcedTimer >= this.rpcedLength)
			{
				this.wasRPCed= false;
			}
		}
		// While the character is held, no state logic runs and no preset blends or timers advance.
		if (this.myCharacter.GetItemState() != Item.ItemState.Held)
		{
			// In NONE the animated preset keeps blending; once its timer reaches 1 the puppet is
			// forced Kinematic each frame, and a death starts Ragdolling, whose next update moves
			// on to Dead.
			if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.NONE)
			{
				this.noneTimer += UnityEngine.Time.deltaTime;
				this.animatedRagdollWeightPreset.Update();
				if (this.animatedRagdollWeightPreset.GetBlendTime() >= 1f)
				{
					this.puppetMaster.mode= RootMotion.Dynamics.PuppetMaster.Mode.Kinematic;
				}
				if (this.myCharacter.dead)
				{
					this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.Ragdolling);
				}
			}
			else if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.SoftRagdolling)
			{
				this.softRagdollWeightPreset.Update();
				// Only the owning side (phoView.IsMine) ends a soft ragdoll, once its preset's
				// blend is complete.
				if (this.myCharacter.phoView.IsMine && this.softRagdollWeightPreset.blendState == WELVEREN.Ragdoll.RagdollWeightPreset.BlendState.complete)
				{
					this.Stop();
				}
			}
			else if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.Ragdolling)
			{
				// Death moves to Dead, but the rest of this branch still runs for this frame.
				if (this.myCharacter.dead)
				{
					this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.Dead);
				}
				if (this.ragdollInWaterTime >= 1f && this.myCharacter.stats.health > 0f)
				{
					this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.NONE);
				}
				this.physicsRagdollWeightPreset.Update();
				if (this.physicsRagdollWeightPreset.GetBlendTime() >= 1f)
				{
					// Makes the colliders solid once the physics preset's blend timer reaches 1.
					this.SetRagdollCollidersAsTrigger(false);
				}
				this.ragdollMaxTimer += UnityEngine.Time.deltaTime;
				this.ragdollTimer -= UnityEngine.Time.deltaTime;
				// Applies the deferred PlayWithForce velocity change, with every muscle's velocity
				// reset first.
				if (this.puppetMaster.mode == RootMotion.Dynamics.PuppetMaster.Mode.Active && this.playWithForce)
				{
					this.AddForce(this.playWithForce_FORCE, true);
					this.playWithForce= false;
					this.playWithForce_FORCE= UnityEngine.Vector3.zero;
				}
				// Only the owning side makes the remaining get-up decisions; other copies change
				// state through ReceivedNetworkRagdollState.
				if (!this.myCharacter.phoView.IsMine)
				{
					return ;
				}
				// PassedOutDebuff keeps the character ragdolled for as long as the buff is
				// present.
				if (this.myCharacter.buffManager.ContainsBuff(typeof(PassedOutDebuff)))
				{
					return ;
				}
				// A vehicle that disallows ragdoll play forces GetUp at once, unless the character
				// is dead.
				if (this.myCharacter.myVehicle != null && !this.myCharacter.dead && !this.myCharacter.myVehicle.AllowBasicRagdollPlay)
				{
					this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.GetUp);
				}
				// Example: Play(2) sets both timers to 2; after 2 s the root must stay below 1 m/s
				// (the check is skipped while drowning) for another 0.25 s, so GetUp comes after
				// about 2.25 s at the earliest.
				if (this.ragdollMaxTimer >= this.maxRagdollTime)
				{
					if (!this.myCharacter.stats.IsDrowning() && this.myCharacter.bodyParts.ragdollRoot.velocity.magnitude >= 1f)
					{
						this.ragdollSettleTimer= this.ragdollSettleTime;
						return ;
					}
					this.ragdollSettleTimer -= UnityEngine.Time.deltaTime;
					if (this.ragdollTimer >= 0f)
					{
						return ;
					}
					if (this.ragdollSettleTimer > 0f)
					{
						return ;
					}
					// A living character gets up only when not held and grounded; otherwise it
					// stays Ragdolling and keeps checking.
					if (!this.myCharacter.dead)
					{
						if (this.myCharacter.GetItemState() != Item.ItemState.Held && this.myCharacter.movement.IsGrounded())
						{
							this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.GetUp);
						}
					}
					else
					{
						this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.Dead);
					}
				}
				else
				{
					this.ragdollSettleTimer= this.ragdollSettleTime;
				}
			}
			else if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.GetUp)
			{
				// GetUp lasts until the animated preset's blend completes, then returns to NONE.
				this.animatedRagdollWeightPreset.Update();
				if (this.animatedRagdollWeightPreset.blendState == WELVEREN.Ragdoll.RagdollWeightPreset.BlendState.complete)
				{
					this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.NONE);
				}
				// Lerp with deltaTime as t covers a small part of the remaining turn each frame,
				// for example about 1.7% at 60 frames per second.
				this.myCharacter.transform.rotation = UnityEngine.Quaternion.Lerp(this.myCharacter.transform.rotation, UnityEngine.Quaternion.LookRotation(this.targetGetUpDirection), UnityEngine.Time.deltaTime);
			}
			else if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.Dead)
			{
				// Dead keeps the character transform on the ragdoll root; once the puppet is fully
				// Active, the position goes through RemoveY with a height lerped by
				// ragdollOffsetTimer.
				this.myCharacter.transform.position= this.myCharacter.bodyParts.ragdollRoot.transform.position;
				this.deadRagdollWeightPreset.Update();
				if (!this.puppetMaster.isSwitchingMode && this.puppetMaster.mode == RootMotion.Dynamics.PuppetMaster.Mode.Active)
				{
					this.myCharacter.transform.position = this.myCharacter.bodyParts.ragdollRoot.position.RemoveY(UnityEngine.Mathf.Lerp(this.myCharacter.transform.position.y, this.myCharacter.bodyParts.ragdollRoot.position.y, this.ragdollOffsetTimer));
				}
			}
		}
	}

	/// <summary>
	/// Meant to be called each frame the ragdoll is in water; it adds that frame's deltaTime.
	/// </summary>
	public void AddRagdollInWaterTime()
	{
		this.ragdollInWaterTime += UnityEngine.Time.deltaTime;
	}

	/// <summary>
	/// Enters GetUp with its full entry work (direction, animator triggers, animated blend).
	/// </summary>
	public void GetUpState()
	{
		this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.GetUp);
	}

	/// <summary>
	/// Sets ResettingCamera, which has no entry work or Update branch in this class.
	/// </summary>
	public void GetUp()
	{
		this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.ResettingCamera);
	}

	public float GetYOffset()
	{
		// Every type other than Daddy uses babyYOffset.
		if (this.myCharacter.characterType != CharacterType.Daddy)
		{
			return this.babyYOffset;
		}
			return this.daddyYOffset;
	}

	public float GetRagdollRootOffset()
	{
		return this.ragdollRootYOffset * this.myCharacter.transform.localScale.x;
	}

	/// <summary>
	/// Signed, unlike the absolute value measured in Set; refreshed on each entry to Ragdolling.
	/// </summary>
	public void SetRagdollRootOffset()
	{
		this.ragdollRootYOffset = this.myCharacter.bodyParts.ragdollRoot.transform.position.y - this.myCharacter.transform.position.y;
	}

	/// <summary>
	/// Extends only the countdown, not maxRagdollTime, so the settle checks can begin while the
	/// countdown still blocks get-up.
	/// </summary>
	public void AddToRagdollTimer(float addMeDaddy)
	{
		this.ragdollTimer += addMeDaddy;
	}

	public void FixedUpdate()
	{
		// Spin is added while Dead or Ragdolling, or in any state once the character is dead.
		if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.Dead || this.ragdollState == WELVEREN.Ragdoll.RagdollState.Ragdolling || this.myCharacter.dead)
		{
			if (this.myCharacter.stats.IsOnFire() || this.myCharacter.buffManager.ContainsBuff(typeof(PoopyBuff)))
			{
				if (!this.myCharacter.dead)
				{
					// PingPong(t*5000, 6000) - 3000 swings the torque between -3000 and 3000; a
					// PingPong value of 4500 gives 1500 about the first muscle's right axis.
					this.puppetMaster.muscles[0].rigidbody.AddTorque(this.puppetMaster.muscles[0].transform.right * (UnityEngine.Mathf.PingPong(UnityEngine.Time.time * 5000f, 6000f) - 3000f), UnityEngine.ForceMode.Acceleration);
				}
			}
			else if (this.puppetMaster.muscles[0].rigidbody.velocity.magnitude > 1f)
			{
				// Above 1 m/s, input steers the roll about the camera's right axis; a moveVertical
				// of 1 gives 200.
				this.puppetMaster.muscles[0].rigidbody.AddTorque(this.myCharacter.cameras.GetCurrentTransform().right * 200f * this.myCharacter.controls.moveVertical, UnityEngine.ForceMode.Acceleration);
			}
		}
		if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.Ragdolling)
		{
			// Lerp clamps t at 1, so after 0.1 s the character rigidbody sits on the ragdoll root;
			// at 0.05 s it is halfway from the entry point.
			this.ragdollOffsetTimer += UnityEngine.Time.deltaTime * 10f;
			if (this.puppetMaster.mode == RootMotion.Dynamics.PuppetMaster.Mode.Active)
			{
				// Zeroing the character rigidbody's velocity each step leaves its position to the
				// lerp alone.
				this.myCharacter.GetRigidbody().velocity= UnityEngine.Vector3.zero;
				this.myCharacter.GetRigidbody().position= UnityEngine.Vector3.Lerp(this.ragdollEntryPos, this.GetTargetPos(), this.ragdollOffsetTimer);
			}
		}
		else if (this.ragdollState == WELVEREN.Ragdoll.RagdollState.GetUp)
		{
			// Moves 5*deltaTime of the remaining distance per step, for example 10% with a 0.02 s
			// step; the result goes through RemoveY with the rigidbody's own height.
			this.myCharacter.GetRigidbody().position= UnityEngine.Vector3.Lerp(this.myCharacter.GetRigidbody().position, this.GetTargetPos(), UnityEngine.Time.deltaTime * 5f).RemoveY(this.myCharacter.GetRigidbody().position.y);
		}
	}

	private UnityEngine.Vector3 GetTargetPos()
	{
		return this.myCharacter.bodyParts.ragdollRoot.position;
	}

	public void LateUpdate()
	{
		// Runs PuppetMaster's late update from here, so the owner must call this each frame.
		this.puppetMaster.CallLateUpdate();
	}

	/// <summary>
	/// Non-forced calls are rejected for a living Daddy inside the immune window, on the non-owning
	/// side, or when time is shorter than the remaining countdown; forced calls skip every check.
	/// </summary>
	public void Play(float time = 3f, bool forced= false)
	{
		if (!forced)
		{
			if (this.myCharacter.characterType == CharacterType.Daddy && this.myCharacter.stats.health > 0f && UnityEngine.Time.time < this.canRagdollTime)
			{
				return ;
			}
				if (!this.myCharacter.phoView.IsMine)
				{
					return ;
				}
					if (time < this.ragdollTimer)
				{
					return ;
				}
			}
		this.nextRagdollTime= UnityEngine.Time.time + time;
		this.ragdollTimer= time;
		this.maxRagdollTime= time;
		// If the puppet is already Active only the timers are refreshed; for example Play(3) while
		// ragdolling restarts a 3 s countdown without new entry work.
		if (this.puppetMaster.mode == RootMotion.Dynamics.PuppetMaster.Mode.Active)
		{
			return ;
		}
			this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.Ragdolling);
	}

	/// <summary>
	/// Any state other than NONE counts as playing, including GetUp and Dead.
	/// </summary>
	public bool IsPlaying()
	{
		return this.ragdollState != WELVEREN.Ragdoll.RagdollState.NONE;
	}

	public void Stop()
	{
		// Reactivates the puppet object, then blends back to animated weights before entering
		// NONE, which also starts the immune window.
		this.puppetMaster.gameObject.SetActive(true);
		this.animatedRagdollWeightPreset.BlendTo();
		this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.NONE);
	}

	public void ActiveStop()
	{
		this.Stop();
	}

	/// <summary>
	/// A zero maxRagdollTime lets the settle checks in Update begin at once.
	/// </summary>
	public void ResetTime()
	{
		this.nextRagdollTime= UnityEngine.Time.time + 3f;
		this.maxRagdollTime= 0f;
	}

	public bool UnragdolledForMoreThanOneSecond()
	{
		// Strictly more than one second in NONE since the last SetRagdollState call.
		if (this.noneTimer <= 1f)
		{
			return false;
		}
			return true;
	}

	/// <summary>
	/// Like Play, but also refused when a vehicle disallows ragdoll play, and it leaves
	/// maxRagdollTime at its previous value.
	/// </summary>
	public void PlayWithForce(float time, UnityEngine.Vector3 force, bool RPCOthers = true, bool forced= false)
	{
		if (!forced)
		{
			if (this.myCharacter.characterType == CharacterType.Daddy && this.myCharacter.stats.health > 0f && UnityEngine.Time.time < this.canRagdollTime)
			{
				return ;
			}
				if (!this.myCharacter.phoView.IsMine && !forced)
				{
					UnityEngine.Debug.Log("EXITEEEDDD");
					return ;
				}
					if (this.myCharacter.myVehicle != null && !this.myCharacter.myVehicle.AllowBasicRagdollPlay)
				{
					return ;
				}
					if (time < this.ragdollTimer)
				{
					UnityEngine.Debug.Log("EXITEEEDDD");
					return ;
				}
			}
		this.nextRagdollTime = UnityEngine.Time.time + time;
		this.playWithForce= true;
		this.playWithForce_FORCE= force;
		this.ragdollTimer= time;
		// If already Ragdolling, SetRagdollState does nothing, and the stored force is still
		// applied by Update while the puppet is Active.
		this.SetRagdollState(WELVEREN.Ragdoll.RagdollState.Ragdolling);
	}

	/// <summary>
	/// Blocks incoming network states for the given number of seconds, counted in Update.
	/// </summary>
	public void SetWasRPCed(float time)
	{
		this.wasRPCed= true;
		this.rpcedTimer= 0f;
		this.rpcedLength= time;
	}

	private void SetRagdollState(Ragdoll.RagdollState ragdollState)
	{
		// Cleared before the same-state check, so repeating the current state still resets
		// noneTimer.
		this.noneTimer= 0f;
		if (ragdollState == this.ragdollState)
		{
			return ;
		}
			this.ragdollState = ragdollState;
		if (ragdollState == WELVEREN.Ragdoll.RagdollState.NONE)
		{
			this.canRagdollTime= UnityEngine.Time.time + this.ragdollImmuneTime;
			this.lastGotUpTime = UnityEngine.Time.time;
			return ;
		}
		if (WELVEREN.Ragdoll.RagdollState.SoftRagdolling == ragdollState)
		{
			this.softRagdollWeightPreset.SnapTo();
			return ;
		}
		if (ragdollState == WELVEREN.Ragdoll.RagdollState.Ragdolling)
		{
			this.canRagdollTime= UnityEngine.Time.time + this.ragdollImmuneTime;
			this.myCharacter.mLook.ResetTPSYTimer();
			this.ragdollOffsetTimer= 0f;
			this.ragdollInWaterTime= 0f;
			this.puppetMaster.blendTime= 0f;
			this.ragdollSettleTimer= this.ragdollSettleTime;
			this.ragdollEntryPos = this.myCharacter.transform.position;
			this.SetRagdollCollidersAsTrigger(false);
			this.puppetMaster.mode= RootMotion.Dynamics.PuppetMaster.Mode.Active;
			this.puppetMaster.muscles[0].props.mapPosition= true;
			this.physicsRagdollWeightPreset.BlendTo();
			this.SetForce(this.myCharacter.GetRigidbody().velocity);
			this.SetRagdollRootOffset();
			this.ragdollMaxTimer= 0f;
			this.moveBody= true;
			this.myCharacter.animController.SetInteger("Walking", 0);
			this.myCharacter.animController.SetTrigger("Angry");
			this.lastY = this.myCharacter.bodyParts.ragdollRoot.position.y;
			return ;
		}
		if (ragdollState == WELVEREN.Ragdoll.RagdollState.GetUp)
		{
			this.canRagdollTime= UnityEngine.Time.time + this.ragdollImmuneTime;
			this.getUpTimer= 0f;
			this.moveBody= false;
			UnityEngine.Vector3 vector= UnityEngine.Vector3.zero;
			// The root's right axis is flattened and used as the facing; it is negated when OnBack
			// is false, and animator triggers are skipped inside a vehicle.
			if (this.OnBack())
			{
				UnityEngine.Vector3 right= this.myCharacter.bodyParts.ragdollRoot.transform.right;
				right.Set(right.x, 0f, right.z);
				vector = right;
				if (this.myCharacter.myVehicle == null)
				{
					this.myCharacter.animController.SetTrigger("GetUpSupine");
				}
			}
			else
			{
				UnityEngine.Vector3 vector2= -this.myCharacter.bodyParts.ragdollRoot.transform.right;
				vector2.Set(vector2.x, 0f, vector2.z);
				vector = vector2;
				if (this.myCharacter.myVehicle == null)
				{
					this.myCharacter.animController.SetTrigger("GetUpProne");
				}
			}
			this.targetGetUpDirection= vector;
			this.myCharacter.animController.SetTrigger("Happy");
			this.animatedRagdollWeightPreset.BlendTo();
			return ;
		}
		if (ragdollState == WELVEREN.Ragdoll.RagdollState.Dead)
		{
			this.deadRagdollWeightPreset.BlendTo();
			return ;
		}
	}

	private bool OnBack()
	{
		// Example: root up pointing straight down gives a dot of -1 and false; lying on a side
		// gives 0 and true.
		if (UnityEngine.Vector3.Dot(this.myCharacter.bodyParts.ragdollRoot.transform.up, UnityEngine.Vector3.up) > -0.75f)
		{
			return true;
		}
			return false;
	}

	public void DisableGravity()
	{
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			this.puppetMaster.muscles[i].rigidbody.useGravity= false;
		}
	}

	public void EnableGravity()
	{
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			this.puppetMaster.muscles[i].rigidbody.useGravity= true;
		}
	}

	/// <summary>
	/// Sets connectedMassScale to 10 on muscles 12 to 14, or back to 1 when fix is false.
	/// </summary>
	public void FixArm(bool fix = true)
	{
		if (fix)
		{
			this.puppetMaster.muscles[12].joint.connectedMassScale= 10f;
			this.puppetMaster.muscles[13].joint.connectedMassScale= 10f;
			this.puppetMaster.muscles[14].joint.connectedMassScale= 10f;
			return ;
		}
		this.puppetMaster.muscles[12].joint.connectedMassScale= 1f;
		this.puppetMaster.muscles[13].joint.connectedMassScale= 1f;
		this.puppetMaster.muscles[14].joint.connectedMassScale= 1f;
	}

	/// <summary>
	/// Same as FixArm for muscles 8 to 10.
	/// </summary>
	public void FixLeftArm(bool fix)
	{
		if (fix)
		{
			this.puppetMaster.muscles[8].joint.connectedMassScale= 10f;
			this.puppetMaster.muscles[9].joint.connectedMassScale= 10f;
			this.puppetMaster.muscles[10].joint.connectedMassScale= 10f;
			return ;
		}
		this.puppetMaster.muscles[8].joint.connectedMassScale= 1f;
		this.puppetMaster.muscles[9].joint.connectedMassScale= 1f;
		this.puppetMaster.muscles[10].joint.connectedMassScale= 1f;
	}

	public Ragdoll.RagdollState GetRagdollState()
	{
		return this.ragdollState;
	}

	/// <summary>
	/// Active and Kinematic requests enable all muscle colliders; a Disabled request only disables
	/// them and leaves puppetMaster.mode unchanged, and any other mode is ignored.
	/// </summary>
	public void SetPuppetMasterMode(RootMotion.Dynamics.PuppetMaster.Mode newMode)
	{
		if (newMode == RootMotion.Dynamics.PuppetMaster.Mode.Active)
		{
			if (this.playerRagdollSetting == Ragdoll.PlayerRagdollSetting.Disabled)
			{
				this.puppetMaster.mode= RootMotion.Dynamics.PuppetMaster.Mode.Kinematic;
				this.SetRagdollCollidersActive(true);
				return ;
			}
			this.puppetMaster.mode= RootMotion.Dynamics.PuppetMaster.Mode.Active;
			this.SetRagdollCollidersActive(true);
			return ;
		}
		else
		{
			if (newMode == RootMotion.Dynamics.PuppetMaster.Mode.Kinematic)
			{
				this.puppetMaster.mode= RootMotion.Dynamics.PuppetMaster.Mode.Kinematic;
				this.SetRagdollCollidersActive(true);
				return ;
			}
			if (newMode == RootMotion.Dynamics.PuppetMaster.Mode.Disabled)
			{
				this.SetRagdollCollidersActive(false);
				return ;
			}
			return ;
		}
	}

	public float GetLastGotUpTime()
	{
		return this.lastGotUpTime;
	}

	public void SetRagdollCollidersActive(bool active)
	{
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			for (int j= 0; j < this.puppetMaster.muscles[i].colliders.Length; ++j)
			{
				this.puppetMaster.muscles[i].colliders[j].enabled= active;
			}
		}
	}

	public void SetRagdollCollidersAsTrigger(bool active)
	{
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			for (int j= 0; j < this.puppetMaster.muscles[i].colliders.Length; ++j)
			{
				this.puppetMaster.muscles[i].colliders[j].isTrigger= active;
			}
		}
	}

	/// <summary>
	/// VelocityChange gives every muscle the same change whatever its mass, and each muscle is made
	/// non-kinematic first so the force takes effect.
	/// </summary>
	public void AddForce(UnityEngine.Vector3 force, bool resetVelocity= true)
	{
		if (resetVelocity)
		{
			for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
			{
				this.puppetMaster.muscles[i].rigidbody.velocity= UnityEngine.Vector3.zero;
			}
		}
		for (int j= 0; j < this.puppetMaster.muscles.Length; ++j)
		{
			this.puppetMaster.muscles[j].rigidbody.isKinematic= false;
			this.puppetMaster.muscles[j].rigidbody.AddForce(force, UnityEngine.ForceMode.VelocityChange);
		}
	}

	/// <summary>
	/// Despite the name, this sets every muscle's velocity directly.
	/// </summary>
	public void SetForce(UnityEngine.Vector3 force)
	{
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			this.puppetMaster.muscles[i].rigidbody.velocity= force;
		}
	}

	public void DampenVelocity(float dampenAmount= 0.5f)
	{
		// Scales each muscle's velocity: 0.5 halves it, 0 stops it, and values above 1 speed it
		// up.
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			this.puppetMaster.muscles[i].rigidbody.velocity= dampenAmount * this.puppetMaster.muscles[i].rigidbody.velocity;
		}
	}

	public void AddTorque(UnityEngine.Vector3 force, UnityEngine.ForceMode forceMode = UnityEngine.ForceMode.Acceleration)
	{
		// Only the first muscle receives the torque; joints carry it to the rest.
		this.puppetMaster.muscles[0].rigidbody.AddTorque(force, forceMode);
	}

	public void AddForceAcceleration(UnityEngine.Vector3 force)
	{
		// Acceleration ignores mass, so every muscle gains the same speed change.
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			this.puppetMaster.muscles[i].rigidbody.AddForce(force, UnityEngine.ForceMode.Acceleration);
		}
	}

	private void IgnoreMyCharactersColliders()
	{
		// Pairs the collider on each muscle's joint object with every character collider, so it
		// needs myCharacter set first.
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			for (int j= 0; j < this.myCharacter.colliders.colliders.Length; ++j)
			{
				UnityEngine.Physics.IgnoreCollision(this.puppetMaster.muscles[i].joint.GetComponent<UnityEngine.Collider>(), this.myCharacter.colliders.colliders[j], true);
			}
		}
	}

	public void SetDrag(float drag)
	{
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			this.puppetMaster.muscles[i].rigidbody.drag= drag;
		}
	}

	public void SetPlayerRagdollSetting(Ragdoll.PlayerRagdollSetting newSetting)
	{
		this.playerRagdollSetting= newSetting;
	}

	public void ReceivedNetworkRagdollState(Ragdoll.RagdollState networkState)
	{
		// States arriving while wasRPCed is set are dropped. A remote Dead maps to Ragdolling
		// unless already Dead, and Update then moves to Dead once myCharacter.dead is true.
		if (!this.wasRPCed)
		{
			if (networkState != Ragdoll.RagdollState.Dead)
			{
				this.SetRagdollState(networkState);
				return ;
			}
			if (this.ragdollState != Ragdoll.RagdollState.Dead)
			{
				this.SetRagdollState(Ragdoll.RagdollState.Ragdolling);
				return ;
			}
			return ;
		}
		else
		{
			return ;
		}
	}

	public RootMotion.Dynamics.Muscle GetMuscleTargetFromBodyPartId(int bodyPartId)
	{
		// Linear search for the muscle whose joint sits on the body part's collider transform;
		// returns null when none matches.
		for (int i= 0; i < this.puppetMaster.muscles.Length; ++i)
		{
			if (this.puppetMaster.muscles[i].joint != null && this.puppetMaster.muscles[i].joint.transform == this.myCharacter.bodyParts.partColliders[bodyPartId].transform)
			{
				return this.puppetMaster.muscles[i];
			}
		}
		return null;
	}

	public void SetLocalPosition(UnityEngine.Vector3 position)
	{
		// Moves the puppet root and zeroes the first muscle's local position so it sits at the
		// puppet origin.
		this.puppetMaster.transform.localPosition = position;
		this.puppetMaster.muscles[0].transform.localPosition= UnityEngine.Vector3.zero;
	}

	public void SetVelocity(UnityEngine.Vector3 velocity)
	{
		this.puppetMaster.muscles[0].rigidbody.velocity= velocity;
	}

	[System.Serializable]
	public class RagdollWeightPreset
	{
		public enum BlendState
		{
			none,
			blending,
			complete
		}
	
		public Ragdoll.RagdollWeightPreset.BlendState blendState;
		private Character myCharacter;
		private float timer;
		public float targetMappingWeight= 1f;
		public float targetPinWeight= 1f;
		public float targetMuscleWeight= 1f;
		public float targetMuscleDamper= 300f;
		public float targetMuscleSpring= 250f;
		public float blendSpeed= 10f;
		/// <summary>
		/// Start values in the order mapping, pin, muscle weight, damper, spring.
		/// </summary>
		private float[] startValues= new float[5];
	
		public RagdollWeightPreset(float newTargetMappingWeight, float newTargetPinWeight, float newTargetMuscleWeight, float newTargetMuscleDamper, float newTargetMuscleSpring)
		{
			this.targetMappingWeight= newTargetMappingWeight;
			this.targetPinWeight= newTargetPinWeight;
			this.targetMuscleWeight= newTargetMuscleWeight;
			this.targetMuscleDamper= newTargetMuscleDamper;
			this.targetMuscleSpring= newTargetMuscleSpring;
		}
	
		public void Set(Character myCharacter)
		{
			this.myCharacter = myCharacter;
		}
	
		/// <summary>
		/// Blending captures start values and restarts the timer; complete writes the exact targets
		/// so no lerp remainder stays.
		/// </summary>
		private void SetBlendState(Ragdoll.RagdollWeightPreset.BlendState blendState)
		{
			this.blendState = blendState;
			if (blendState == Ragdoll.RagdollWeightPreset.BlendState.blending)
			{
				this.timer= 0f;
				this.startValues[0]= this.myCharacter.ragdoll.puppetMaster.mappingWeight;
				this.startValues[1]= this.myCharacter.ragdoll.puppetMaster.pinWeight;
				this.startValues[2]= this.myCharacter.ragdoll.puppetMaster.muscleWeight;
				this.startValues[3]= this.myCharacter.ragdoll.puppetMaster.muscleDamper;
				this.startValues[4]= this.myCharacter.ragdoll.puppetMaster.muscleSpring;
				return ;
			}
			if (blendState == Ragdoll.RagdollWeightPreset.BlendState.complete)
			{
				this.myCharacter.ragdoll.puppetMaster.mappingWeight= this.targetMappingWeight;
				this.myCharacter.ragdoll.puppetMaster.pinWeight= this.targetPinWeight;
				this.myCharacter.ragdoll.puppetMaster.muscleWeight= this.targetMuscleWeight;
				this.myCharacter.ragdoll.puppetMaster.muscleDamper= this.targetMuscleDamper;
				this.myCharacter.ragdoll.puppetMaster.muscleSpring= this.targetMuscleSpring * (this.myCharacter.stats.Energy * 0.01f);
				return ;
			}
			return ;
		}

		public float GetBlendTime()
		{
			return this.timer;
		}

		public void Update()
		{
			// The timer grows on every call, whatever the blend state; the lerp clamps values
			// above 1.
			this.timer += UnityEngine.Time.deltaTime * this.blendSpeed;
			if (this.blendState == Ragdoll.RagdollWeightPreset.BlendState.blending)
			{
				this.BlendToState(this.timer);
				if (this.timer >= 1f)
				{
					this.SetBlendState(Ragdoll.RagdollWeightPreset.BlendState.complete);
					return ;
				}
			}
			else if (this.blendState == Ragdoll.RagdollWeightPreset.BlendState.none)
			{
				this.SetBlendState(Ragdoll.RagdollWeightPreset.BlendState.none);
			}
		}

		private void BlendToState(float timer)
		{
			this.myCharacter.ragdoll.puppetMaster.mappingWeight= UnityEngine.Mathf.Lerp(this.startValues[0], this.targetMappingWeight, timer);
			this.myCharacter.ragdoll.puppetMaster.pinWeight= UnityEngine.Mathf.Lerp(this.startValues[1], this.targetPinWeight, timer);
			this.myCharacter.ragdoll.puppetMaster.muscleWeight= UnityEngine.Mathf.Lerp(this.startValues[2], this.targetMuscleWeight, timer);
			this.myCharacter.ragdoll.puppetMaster.muscleDamper= UnityEngine.Mathf.Lerp(this.startValues[3], this.targetMuscleDamper, timer);
			this.myCharacter.ragdoll.puppetMaster.muscleSpring= UnityEngine.Mathf.Lerp(this.startValues[4], this.targetMuscleSpring * (this.myCharacter.stats.Energy * 0.01f), timer);
		}

		public void SnapTo()
		{
			// Only the timer changes here; blendState is untouched, so a blend in progress still
			// completes on the next Update with the energy-scaled spring.
			this.timer= 1f;
			this.myCharacter.ragdoll.puppetMaster.mappingWeight= this.targetMappingWeight;
			this.myCharacter.ragdoll.puppetMaster.pinWeight= this.targetPinWeight;
			this.myCharacter.ragdoll.puppetMaster.muscleWeight= this.targetMuscleWeight;
			this.myCharacter.ragdoll.puppetMaster.muscleDamper= this.targetMuscleDamper;
			this.myCharacter.ragdoll.puppetMaster.muscleSpring= this.targetMuscleSpring;
		}

		public void BlendTo()
		{
			this.SetBlendState(Ragdoll.RagdollWeightPreset.BlendState.blending);
		}
	}
}
}
