/*
 * Drives one character's view: a main camera, a UI camera and an outline camera that share one
 * viewport rectangle, plus the first- or third-person mode and the forward vector that other code
 * reads. SetCharacter must run first. For the locally owned, non-bot character it builds
 * post-processing, split-screen viewports and the mode listeners, while every other character only
 * gets third-person mode. Each frame, Update handles clip distance, split-screen changes, the
 * toggle input and FOV. LateUpdate then snaps or blends the active camera onto the look targets
 * and switches modes when ragdoll, death, vehicles, MVP or camera zones demand it.
 */
using System;
using AK.Wwise;
using Photon.Pun;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace WELVEREN
{
	[Serializable]
	public class Cameras
	{
		/// <summary>
		/// SetMode applies this to the UI camera on entering first person; UpdateFOV overwrites it
		/// every frame while a PartyManager exists.
		/// </summary>
		public float fpsFOV = 60f;

		/// <summary>
		/// The third-person counterpart of fpsFOV, with the same UpdateFOV override.
		/// </summary>
		public float tpsFOV = 60f;

		public float wallDistance = 1.5f;

		public static string PLAYER_CAMERA = "PlayerCamera";

		/// <summary>
		/// Multicast listeners told of every real mode change. SetCharacter subscribes the look and
		/// skin controllers only for the local non-bot player, so other characters notify no one.
		/// </summary>
		private Cameras.ModeChanged onModeChanged;

		private Character myCharacter;

		/// <summary>
		/// Created only for the local non-bot player; SetCamInWater does nothing while it is null.
		/// </summary>
		private PreRenderController preRenderController;

		[Header("Fog Gradients")]
		public Gradient waterFog;

		[SerializeField]
		private Cameras.Mode mode;

		/// <summary>
		/// The camera whose transform every getter reads and LateUpdate moves; SetCharacter points
		/// it at camera.
		/// </summary>
		[SerializeField]
		private Camera current;

		private Camera previous;

		[SerializeField]
		private Camera uiCam;

		[SerializeField]
		private Camera camera;

		[SerializeField]
		private WELVERENOutlineCamera outlineCam;

		private PostProcessingBehaviour postProcessingBehaviour;

		[SerializeField]
		private HBAO_Integrated hBAO;

		private GraphicsSave.SplitscreenMode cachedSplitscreenMode;

		public Transform ragdollPhoneUITarget;

		[HideInInspector]
		public AkAudioListener audioListener;

		public Vector3 forwardVector;

		/// <summary>
		/// Border percentage last applied by InitializeCams; -1 marks that no split-screen layout
		/// is cached. Together with cachedSplitscreenMode, it lets CheckForSplitScreenChanges
		/// rebuild viewports only when the first party member's graphics save differs.
		/// </summary>
		private float cachedSplitscreenBorder = -1f;

		private PPFX ppfx = new PPFX();

		/// <summary>
		/// Recomputed every LateUpdate from the current conditions.
		/// </summary>
		private bool forceThirdPerson;

		private bool forceFirstPerson;

		/// <summary>
		/// Set when LateUpdate switched modes on its own, so the view is switched back once the
		/// condition ends. ToggleView also refuses input while the third-person flag is set.
		/// </summary>
		private bool currentlyForcedIntoThirdPerson;

		private bool currentlyForcedIntoFirstPerson;

		/// <summary>
		/// Counts down at four units per second while the character is not paused and is clamped to
		/// 0..1; ResetPauseTimer sets it to zero.
		/// </summary>
		private float pauseTimer;

		/// <summary>
		/// The first party member's save, assigned only when InitializeCams sees more than one
		/// party member; while it is null, split-screen changes are never checked.
		/// </summary>
		private GameSaveData save;

		/// <summary>
		/// Previous and newest networked forward vectors; NetworkSmoothing blends between them for
		/// characters owned elsewhere.
		/// </summary>
		private Vector3 forwardVectorStart;

		private Vector3 forwardVectorTarget;

		private float lerpTime;

		/// <summary>
		/// Arrival times of the newest and previous networked vectors; their gap is the interval
		/// that scales the blend.
		/// </summary>
		private float currentSyncTime;

		private float lastSyncTime;

		public void SetCharacter(Character newCharacter)
		{
			this.myCharacter = newCharacter;
			this.current = this.camera;
			this.UICam.transform.parent = HierarchyManager.PlayerObjects;
			// Places each player's UI camera at a distinct point far below the world, e.g. player
			// 2 at (10, -1000, 0).
			this.UICam.transform.position = new Vector3((float)newCharacter.playerId * 5f, -1000f, 0f);
			// Only the locally owned human character gets rendering, audio and mode listeners;
			// remote characters and bots skip straight to third person at the end.
			if (this.myCharacter.phoView.IsMine && !this.myCharacter.IsBot())
			{
				this.preRenderController = this.camera.gameObject.AddComponent<PreRenderController>();
				this.InitializeCams(this.myCharacter.playerId);
				this.ppfx.Set(this.myCharacter, this.myCharacter.playerId);
				this.postProcessingBehaviour = this.current.GetComponent<PostProcessingBehaviour>();
				this.postProcessingBehaviour.profile = this.ppfx.GetProfile();
				// Listeners are subscribed before any SetMode call below, so the initial mode
				// already reaches the look and skin controllers.
				this.onModeChanged = (Cameras.ModeChanged)Delegate.Combine(this.onModeChanged, new Cameras.ModeChanged(this.myCharacter.mLook.OnCameraModeChanged));
				this.onModeChanged = (Cameras.ModeChanged)Delegate.Combine(this.onModeChanged, new Cameras.ModeChanged(this.myCharacter.skinControl.PlayerCameraModeChanged));
				this.camera.gameObject.SetActive(true);
				this.camera.enabled = true;
				bool firstPersonMode = this.myCharacter.GetLinkedSaveData().GameplaySave.firstPersonMode;
				if (GameMode.AllowedCameraMode == CameraMode_ArrowSelection.GamemodeCameraOptions.All)
				{
					if (!firstPersonMode)
					{
						this.SetMode(Cameras.Mode.ThirdPerson);
					}
					else
					{
						// SetMode ignores a request equal to the current mode. Passing through
						// ThirdPerson guarantees the FirstPerson call registers as a change and
						// notifies the listeners, even if the field already reads FirstPerson.
						this.SetMode(Cameras.Mode.ThirdPerson);
						this.SetMode(Cameras.Mode.FirstPerson);
					}
				}
				else if (GameMode.AllowedCameraMode == CameraMode_ArrowSelection.GamemodeCameraOptions.Third_Person_Only)
				{
					this.SetMode(Cameras.Mode.ThirdPerson);
				}
				else if (GameMode.AllowedCameraMode == CameraMode_ArrowSelection.GamemodeCameraOptions.First_Person_Only)
				{
					// Writing the field directly, without notifying, makes the next SetMode a real
					// change, so the listeners receive exactly one FirstPerson notification.
					this.mode = Cameras.Mode.ThirdPerson;
					this.SetMode(Cameras.Mode.FirstPerson);
				}
				this.uiCam.gameObject.SetActive(true);
				this.audioListener = this.camera.GetComponent<AkAudioListener>();
				this.audioListener.enabled = true;
				// The camera is detached into the shared player-objects parent; LateUpdate sets
				// its position and rotation directly each frame.
				this.current.transform.parent = HierarchyManager.PlayerObjects;
				return;
			}
			this.SetMode(Cameras.Mode.ThirdPerson);
		}

		public void Deactivate()
		{
			if (this.camera != null)
			{
				this.camera.gameObject.SetActive(false);
			}
			if (this.uiCam != null)
			{
				this.uiCam.gameObject.SetActive(false);
			}
		}

		public void SetWwiseListeners(AkAudioListener fpsAud, AkAudioListener tpsAud, AkAudioListener dAud, AkAudioListener rAud)
		{
		}

		public void SetCamInWater(bool inWater)
		{
			if (this.preRenderController == null)
			{
				return;
			}
			this.preRenderController.SetCamInWater(inWater);
		}

		public Camera UICam
		{
			get
			{
				return this.uiCam;
			}
		}

		/// <summary>
		/// Both forward getters return the same cached vector. For the owner it is the camera's
		/// forward, set in LateUpdate; for remote characters it is the smoothed networked value.
		/// </summary>
		public Vector3 GetForwardVector()
		{
			return this.forwardVector;
		}

		public Vector3 GetCurrentForwardVector()
		{
			return this.forwardVector;
		}

		public void PhotonUpdate(PhotonStream stream)
		{
			// Runs only when a current camera is assigned; the position is passed through RealSync
			// with the stream and the result is written back.
			if (this.current)
			{
				this.current.transform.position = this.current.transform.position.RealSync(stream);
			}
		}

		public Vector3 GetRightVector()
		{
			return this.current.transform.right;
		}

		private void CheckForSplitScreenChanges()
		{
			// Rebuilds only when split-screen is active (save set) and the saved border or mode
			// differs from the cached copy. InitializeCams refreshes the cache, so each change
			// triggers once. SetPlayerLayer runs here and again inside InitializeCams, and each
			// run flips the player's culling bit.
			if (this.save != null && (this.save.GraphicsSave.splitscreenBorderPercentage != this.cachedSplitscreenBorder || this.save.GraphicsSave.splitscreenMode != this.cachedSplitscreenMode))
			{
				this.SetPlayerLayer(this.myCharacter.playerId);
				this.InitializeCams(this.myCharacter.playerId);
			}
		}

		public void Update()
		{
			// With room clipping on, the far plane follows the current room's occlusion distance,
			// falling back to 200 units outside any room.
			if (WELVERENGraphics.CurrentGraphics != null && WELVERENGraphics.CurrentGraphics.UseRoomClipping)
			{
				if (this.myCharacter.CurrentRoom != null)
				{
					this.camera.farClipPlane = this.myCharacter.CurrentRoom.RoomOcclusion.FarClipDistance;
				}
				else
				{
					this.camera.farClipPlane = 200f;
				}
			}
			this.CheckForSplitScreenChanges();
			// Toggle input is honoured only when the game mode allows both views.
			if (GameMode.AllowedCameraMode == CameraMode_ArrowSelection.GamemodeCameraOptions.All)
			{
				this.ToggleView(this.myCharacter.controls.toggleCameraView);
			}
			// Post-processing effects stop updating once the character is dead, unless the player
			// still controls something after death.
			if (!this.myCharacter.dead || this.myCharacter.stillControllingAfterDeath)
			{
				this.ppfx.Update();
			}
			this.UpdateFOV();
		}

		public void LateUpdate()
		{
			// All positioning and mode forcing runs for the local owner only; remote characters
			// keep the forward vector NetworkSmoothing gives them.
			if (this.myCharacter.phoView.IsMine)
			{
				// Third person is forced while ragdolled, dead, in a vehicle that demands it,
				// controlling another character (myCharacter.myCharacter), watching an MVP, or
				// inside a camera zone that forces it.
				this.forceThirdPerson = (this.myCharacter.ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE || this.myCharacter.dead || (this.myCharacter.myVehicle != null && this.myCharacter.myVehicle.ShouldForceThirdPerson()) || this.myCharacter.myCharacter != null || this.myCharacter.mLook.MVP != null || (this.myCharacter.mLook.CameraZone && this.myCharacter.mLook.CameraZone.ForceThirdPerson));
				this.forceFirstPerson = (this.myCharacter.mLook.CameraZone && this.myCharacter.mLook.CameraZone.ForceFirstPerson);
				// While an MVP is set, no camera is moved here. Only the field of view eases
				// toward the MVP camera's, closing 4·deltaTime of the gap each frame (about 6.7%
				// at 60 fps).
				if (this.myCharacter.mLook.MVP)
				{
					this.camera.fieldOfView = Mathf.Lerp(this.camera.fieldOfView, this.myCharacter.mLook.MVP.cameras.camera.fieldOfView, Time.deltaTime * 4f);
				}
				else if (this.mode == Cameras.Mode.ThirdPerson)
				{
					// Following another character blends toward its third-person target at
					// 30·deltaTime per frame (half the gap at 60 fps), while the character's own
					// target is snapped to exactly.
					if (this.myCharacter.myCharacter != null)
					{
						this.current.transform.position = Vector3.Lerp(this.current.transform.position, this.myCharacter.myCharacter.mLook.GetThirsPersonTarget().position, Time.deltaTime * 30f);
						this.current.transform.rotation = Quaternion.Lerp(this.current.transform.rotation, this.myCharacter.myCharacter.mLook.GetThirsPersonTarget().rotation, Time.deltaTime * 30f);
					}
					else
					{
						this.current.transform.position = this.myCharacter.mLook.GetThirsPersonTarget().position;
						this.current.transform.rotation = this.myCharacter.mLook.GetThirsPersonTarget().rotation;
					}
					// Undoes a forced switch: once the forcing condition has ended and the flag
					// shows the view was forced, the player returns to first person. For example,
					// a ragdoll that starts in first person forces ThirdPerson in the branch below
					// and sets the flag; when the ragdoll ends, this branch switches back.
					if (!this.forceThirdPerson && this.currentlyForcedIntoThirdPerson)
					{
						this.SetMode(Cameras.Mode.FirstPerson);
						this.currentlyForcedIntoThirdPerson = false;
					}
					// A camera zone that forces first person overrides the third-person view and
					// records the forced state for the reverse switch.
					if (this.forceFirstPerson)
					{
						this.SetMode(Cameras.Mode.FirstPerson);
						this.currentlyForcedIntoFirstPerson = true;
					}
				}
				else if (this.mode == Cameras.Mode.FirstPerson)
				{
					this.current.transform.position = this.myCharacter.mLook.GetFPSTarget().position;
					this.current.transform.rotation = this.myCharacter.mLook.GetFPSTarget().rotation;
					// Under water the view is nudged: for the Daddy type by 0.15 along the FPS
					// centre's right axis, otherwise 0.1 units up.
					if (this.myCharacter.buffManager.ContainsBuff(typeof(UnderwaterBuff)))
					{
						if (this.myCharacter.characterType == CharacterType.Daddy)
						{
							this.current.transform.position += this.myCharacter.mLook.GetFPSCamPosCenter().right * 0.15f;
						}
						else
						{
							this.current.transform.position += Vector3.up * 0.1f;
						}
					}
					// Mirrors the third-person branch: a zone-forced first-person view reverts
					// once the zone stops forcing it, and any third-person condition wins over
					// first person.
					if (!this.forceFirstPerson && this.currentlyForcedIntoFirstPerson)
					{
						this.SetMode(Cameras.Mode.ThirdPerson);
						this.currentlyForcedIntoFirstPerson = false;
					}
					if (this.forceThirdPerson)
					{
						this.SetMode(Cameras.Mode.ThirdPerson);
						this.currentlyForcedIntoThirdPerson = true;
					}
				}
				if (this.pauseTimer >= 0f && !this.myCharacter.IsPaused())
				{
					this.pauseTimer -= Time.deltaTime * 4f;
				}
				// The clamp keeps the timer within 0..1, so a decrement that overshoots never
				// leaves it below zero.
				this.pauseTimer = Mathf.Clamp(this.pauseTimer, 0f, 1f);
				// Read after the mode logic, so getters see the forward axis of the camera as
				// placed this frame.
				this.forwardVector = this.current.transform.forward;
			}
		}

		public void ResetPauseTimer()
		{
			this.pauseTimer = 0f;
		}

		/// <summary>
		/// Input is ignored while a vehicle, a forced third-person state or a total override point
		/// holds the view. Otherwise each press flips between first and third person and stores the
		/// result as the saved first-person preference.
		/// </summary>
		private void ToggleView(bool toggleButtonDown)
		{
			if (this.myCharacter.myVehicle && this.myCharacter.myVehicle.forceThirdPerson)
			{
				return;
			}
			if (this.currentlyForcedIntoThirdPerson)
			{
				return;
			}
			if (this.myCharacter.mLook.TOTALOVERRIDEPOINT_GET != null)
			{
				return;
			}
			if (toggleButtonDown)
			{
				Cameras.Mode newMode;
				if (this.mode != Cameras.Mode.FirstPerson)
				{
					newMode = Cameras.Mode.FirstPerson;
				}
				else
				{
					newMode = Cameras.Mode.ThirdPerson;
				}
				this.SetMode(newMode);
				this.myCharacter.GetLinkedSaveData().GameplaySave.SetFirstPersonMode(this.mode == Cameras.Mode.FirstPerson);
			}
		}

		private void MoveUICam()
		{
			this.uiCam.transform.parent = HierarchyManager.PlayerObjects;
			// Places the UI camera 100 units lower per player id, e.g. player 2 at y -300.
			this.uiCam.transform.position = Vector3.up * (float)(-100 + -100 * this.myCharacter.playerId);
		}

		public void SetPPFX()
		{
		}

		private void DisablePPFX()
		{
			this.camera.GetComponent<PostProcessingBehaviour>().enabled = false;
		}

		/// <summary>
		/// Computes one viewport rectangle for this player from the party size and the first party
		/// member's split-screen settings, and gives the same rectangle to the main, UI and outline
		/// cameras. Viewport coordinates start at the bottom-left, so y 0.5 is the top half.
		/// </summary>
		private void InitializeCams(int playerId)
		{
			this.SetPlayerLayer(playerId);
			// Without a PartyManager, the game counts as having a single party member.
			int partyCount = PartyManager.instance ? PartyManager.instance.PartyMembers.Count : 1;
			if (partyCount <= 1)
			{
				// A single player keeps the cameras' existing rectangles, and the cache is marked
				// empty.
				this.cachedSplitscreenBorder = -1f;
				return;
			}
			this.save = PartyManager.instance.PartyMembers[0].GameSaveData;
			this.cachedSplitscreenBorder = this.save.GraphicsSave.splitscreenBorderPercentage;
			this.cachedSplitscreenMode = this.save.GraphicsSave.splitscreenMode;
			// Half the border percentage as a fraction: 10% gives a border of 0.05, which the
			// layouts below remove from one dimension, leaving a 0.025 margin at each end.
			float border = 0.5f * this.save.GraphicsSave.splitscreenBorderPercentage * 0.01f;
			Rect rect = default(Rect);
			if (partyCount == 2)
			{
				// Two players, horizontal: stacked strips 0.95 wide at x 0.025 for a 10% border,
				// with player 0 on top and player 1 below.
				if (this.save.GraphicsSave.splitscreenMode == GraphicsSave.SplitscreenMode.Horizontal)
				{
					rect.width = 1f - border;
					rect.height = 0.5f;
					rect.x = border * 0.5f;
					if (playerId == 0)
					{
						rect.y = 0.5f;
					}
					else
					{
						rect.y = 0f;
					}
				}
				else
				{
					// Two players, vertical: side-by-side columns 0.95 tall, with player 0 on the
					// left and player 1 on the right.
					Debug.Log("But we are actualy here");
					rect.height = 1f - border;
					rect.width = 0.5f;
					rect.y = border * 0.5f;
					if (playerId == 0)
					{
						rect.x = 0f;
					}
					else
					{
						rect.x = 0.5f;
					}
				}
			}
			else if (partyCount == 3)
			{
				// Three players, horizontal: player 0 takes the inset top strip; players 1 and 2
				// split the bottom half into left and right quarters with no border.
				if (this.save.GraphicsSave.splitscreenMode == GraphicsSave.SplitscreenMode.Horizontal)
				{
					rect.width = 1f - border;
					rect.height = 0.5f;
					rect.x = border * 0.5f;
					if (playerId == 0)
					{
						rect.y = 0.5f;
					}
					else
					{
						rect.width = 0.5f;
						rect.height = 0.5f;
						rect.y = 0f;
						if (playerId == 1)
						{
							rect.x = 0f;
						}
						else
						{
							rect.x = 0.5f;
						}
					}
				}
				else
				{
					// Three players, vertical: player 0 takes the inset left column; players 1 and
					// 2 split the right half into top and bottom quarters.
					rect.height = 1f - border;
					rect.width = 0.5f;
					rect.y = border * 0.5f;
					if (playerId == 0)
					{
						rect.x = 0f;
					}
					else
					{
						rect.width = 0.5f;
						rect.height = 0.5f;
						rect.x = 0.5f;
						if (playerId == 1)
						{
							rect.y = 0.5f;
						}
						else
						{
							rect.y = 0f;
						}
					}
				}
			}
			else if (partyCount == 4)
			{
				// Four players get plain quadrants with no border: 0 top-left, 1 top-right, 2
				// bottom-left, 3 bottom-right.
				rect.width = (rect.height = 0.5f);
				if (playerId == 0 || playerId == 2)
				{
					rect.x = 0f;
				}
				else
				{
					rect.x = 0.5f;
				}
				if (playerId == 0 || playerId == 1)
				{
					rect.y = 0.5f;
				}
				else
				{
					rect.y = 0f;
				}
			}
			Camera camera = this.outlineCam.Camera;
			this.uiCam.rect = (this.camera.rect = rect);
			camera.rect = rect;
		}

		private void SetPlayerLayer(int playerId)
		{
			// Flips one culling-mask bit with XOR: bit 13 for player 0 up to bit 16 for player 3.
			// Any other id changes nothing, and a second call for the same id flips the bit back.
			switch (playerId)
			{
			case 0:
				this.camera.cullingMask ^= 8192;
				return;
			case 1:
				this.camera.cullingMask ^= 16384;
				return;
			case 2:
				this.camera.cullingMask ^= 32768;
				return;
			case 3:
				this.camera.cullingMask ^= 65536;
				return;
			default:
				return;
			}
		}

		private void SetMode(Cameras.Mode mode)
		{
			// A request equal to the current mode does nothing, so listeners hear only real
			// changes.
			if (this.mode == mode)
			{
				return;
			}
			this.mode = mode;
			// Deathcam and RagdollCam change only the mode and leave the UI camera's field of view
			// as it was.
			if (mode == Cameras.Mode.FirstPerson)
			{
				this.uiCam.fieldOfView = this.fpsFOV;
			}
			else if (mode == Cameras.Mode.ThirdPerson)
			{
				this.uiCam.fieldOfView = this.tpsFOV;
			}
			if (this.onModeChanged != null)
			{
				this.onModeChanged(mode);
			}
		}

		public Cameras.Mode GetMode()
		{
			return this.mode;
		}

		public Vector3 TransformDirection(Vector3 toTransform)
		{
			return this.current.transform.TransformDirection(toTransform);
		}

		public Component GetCameraComponent(Type type)
		{
			return this.current.GetComponent(type);
		}

		public Vector3 GetCurrentPosition()
		{
			return this.current.transform.position;
		}

		public Quaternion GetCurrentRotation()
		{
			return this.current.transform.rotation;
		}

		public Transform GetCurrentTransform()
		{
			return this.current.transform;
		}

		public Vector3 GetCurrentUpVector()
		{
			return this.current.transform.up;
		}

		public Vector3 WorldToViewportPoint(Vector3 point)
		{
			return this.current.WorldToViewportPoint(point);
		}

		public void SetNetworkedForwardVector(Vector3 newTarget)
		{
			// The old target becomes the new start, so each blend runs from the previous networked
			// value to the newest one.
			this.forwardVectorStart = this.forwardVectorTarget;
			this.forwardVectorTarget = newTarget;
			this.lastSyncTime = this.currentSyncTime;
			this.currentSyncTime = Time.time;
		}

		public void NetworkSmoothing()
		{
			// The owner's forward vector comes from its camera in LateUpdate, so smoothing applies
			// only to characters owned elsewhere.
			if (this.myCharacter.phoView.IsMine)
			{
				return;
			}
			// Progress is the time since the newest sync divided by the gap between the last two
			// syncs: syncs at 1.0 s and 1.1 s give t = 0.5 at 1.15 s. Vector3.Lerp clamps t, so
			// after one full interval the vector rests on the target.
			this.lerpTime = (Time.time - this.currentSyncTime) * (1f / (this.currentSyncTime - this.lastSyncTime));
			this.forwardVector = Vector3.Lerp(this.forwardVectorStart, this.forwardVectorTarget, this.lerpTime);
		}

		public Camera GetCamera()
		{
			return this.camera;
		}

		public Camera Camera
		{
			get
			{
				return this.camera;
			}
		}

		public Camera GetUICamera()
		{
			return this.uiCam;
		}

		private void UpdateFOV()
		{
			if (!PartyManager.instance)
			{
				return;
			}
			// FOV comes from the first party member's graphics save and is written to both cameras
			// every frame, overriding the per-mode values SetMode sets; without a PartyManager
			// both are left alone.
			float fovScaling = PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.fovScaling;
			this.camera.fieldOfView = fovScaling;
			this.uiCam.fieldOfView = fovScaling;
		}

		public void SetHBAO(bool state)
		{
			// Ambient occlusion is toggled only for a character that exists and is owned locally.
			if (!this.myCharacter || !this.myCharacter.phoView.IsMine)
			{
				return;
			}
			this.hBAO.enabled = state;
		}

		public enum Mode
		{
			FirstPerson,
			ThirdPerson,
			Deathcam,
			RagdollCam
		}

		public delegate void ModeChanged(Cameras.Mode newMode);
	}
}
