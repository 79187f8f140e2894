/*
 * Gives a party member a spectator camera that either flies freely or follows a character. Create
 * instantiates the prefab, binds the member and its controls, lays out the split-screen viewport
 * and builds the HUD. It also copies the HBAO setting from the member's character camera and
 * places the spectator, with yaw on the body and pitch on xRotater. Each Update registers with
 * nearby RoomOcclusion volumes, redoes the viewport layout when the split-screen settings change,
 * cycles targets from SpectatorControls and flies through the rigidbody. LateUpdate then moves
 * onto the followed character's third-person target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using Rewired;
using Homebrew;

namespace WELVEREN
{
	public class Spectator : MonoBehaviour
	{
		public enum SpectatorState
		{
			Flying,
			Spectating
		}

		/// <summary>
		/// Every enabled spectator, kept up to date by OnEnable and OnDisable.
		/// </summary>
		public static List<Spectator> Spectators = new List<Spectator>();

		[Foldout("Setup", false)]
		[SerializeField]
		private Rigidbody rb;

		[Foldout("Setup", false)]
		[SerializeField]
		private SpectatorControls controls;

		[Foldout("Setup", false)]
		[SerializeField]
		private Transform phoneHolder;

		[Foldout("Setup", false)]
		[SerializeField]
		private Transform xRotater;

		[Foldout("Setup", false)]
		[SerializeField]
		private BoxCollider col;

		[SerializeField]
		private Camera cam;

		[SerializeField]
		private Camera uiCam;

		[SerializeField]
		private SpectatorState currentState;

		[SerializeField]
		private float speed = 5f;

		private PartyMember partyMember;

		private Character characterSpectating;

		private SpectatorHUD myHud;

		[SerializeField]
		private HBAO_Integrated hBAO;

		private int ROOM_OCCLUSION_LAYER = 31;

		/// <summary>
		/// Overlap buffer for HandleOcclusion; at most four hits are seen per frame.
		/// </summary>
		private Collider[] roomOcclusionResults = new Collider[4];

		private Vector3 originalPos;

		private Quaternion originalRot;

		private float mouseDefaultIncrease = 100f;

		/// <summary>
		/// -1 when there is no split screen; compared each frame in CheckForSplitScreenChanges.
		/// </summary>
		private float cachedSplitscreenBorder;

		private GameSaveData save;

		private GraphicsSave.SplitscreenMode cachedSplitscreenMode;

		private Vector3 input;

		private ChatSystem chatSystem;

		public SpectatorControls Controls
		{
			get
			{
				return controls;
			}
		}

		public Camera Cam
		{
			get
			{
				return cam;
			}
		}

		public Camera UICam
		{
			get
			{
				return uiCam;
			}
		}

		public SpectatorState CurrentState
		{
			get
			{
				return currentState;
			}
		}

		public PartyMember PartyMember
		{
			get
			{
				return partyMember;
			}
		}

		public Character CharacterSpectating
		{
			get
			{
				return characterSpectating;
			}
		}

		public SpectatorHUD HUD
		{
			get
			{
				return myHud;
			}
		}

		/// <summary>
		/// The body keeps only yaw and xRotater takes the pitch: rotation (30, 90, 10) gives the
		/// body (0, 90, 0) and xRotater (30, 0, 0), so roll is dropped. c's camera must carry
		/// HBAO_Integrated.
		/// </summary>
		public static Spectator Create(PartyMember p, Character c, Vector3 position, Quaternion rotation, Character toSpectate = null)
		{
			Spectator spectator = Instantiate(Resources.Load<Spectator>("Spectator"));
			spectator.SetPartyMember(p);
			spectator.InitializeCam(p.GetGameId());
			spectator.myHud = SpectatorHUD.Create();
			spectator.myHud.SetSpectator(spectator);
			spectator.hBAO.enabled = c.cameras.GetCamera().GetComponent<HBAO_Integrated>().enabled;
			PPFXProfiles.ResetPPFX(p.LocalId);
			spectator.originalPos = spectator.transform.position;
			spectator.originalRot = spectator.transform.rotation;
			spectator.transform.position = position;
			spectator.transform.rotation = rotation;
			spectator.transform.rotation = Quaternion.Euler(0f, spectator.transform.eulerAngles.y, 0f);
			spectator.SetXRotation(rotation.eulerAngles.x);
			if (toSpectate != null)
			{
				spectator.SpectateCharacter(toSpectate);
			}
			return spectator;
		}

		private void OnDestroy()
		{
			// The HUD is a separate object made in Create, so it is destroyed together with the
			// spectator.
			Object.Destroy(myHud.gameObject);
		}

		private void OnEnable()
		{
			Spectators.Add(this);
		}

		private void OnDisable()
		{
			Spectators.Remove(this);
		}

		private void Start()
		{
			cam.GetComponent<PostProcessingBehaviour>().profile = PPFXProfiles.GetPPFXProfile(partyMember.GetGameId());
		}

		/// <summary>
		/// Rects are normalized, with y measured from the bottom, and the settings come from the
		/// first party member's save. num2 is half the border percentage as a fraction: 10% gives
		/// 0.05, so with two players split horizontally each gets width 0.95 at x 0.025, with
		/// player 0 on top. With one member, only the border is set to -1 and save stays null.
		/// </summary>
		private void InitializeCam(int playerId)
		{
			if (!(PartyManager.instance == null))
			{
				int num = ((bool)PartyManager.instance) ? PartyManager.instance.PartyMembers.Count : 1;
				if (num <= 1)
				{
					cachedSplitscreenBorder = -1f;
					return;
				}
				save = PartyManager.instance.PartyMembers[0].GameSaveData;
				cachedSplitscreenBorder = save.GraphicsSave.splitscreenBorderPercentage;
				cachedSplitscreenMode = save.GraphicsSave.splitscreenMode;
				float num2 = 0.5f * save.GraphicsSave.splitscreenBorderPercentage * 0.01f;
				Rect rect = default(Rect);
				if (num == 2)
				{
					if (save.GraphicsSave.splitscreenMode == GraphicsSave.SplitscreenMode.Horizontal)
					{
						rect.width = 1f - num2;
						rect.height = 0.5f;
						rect.x = num2 * 0.5f;
						rect.y = ((playerId == 0) ? 0.5f : 0f);
					}
					else
					{
						rect.height = 1f - num2;
						rect.width = 0.5f;
						rect.y = num2 * 0.5f;
						rect.x = ((playerId == 0) ? 0f : 0.5f);
					}
				}
				else if (num == 3)
				{
					// With three players split horizontally, player 0 takes the top half with the
					// border, and players 1 and 2 split the bottom into left and right without it.
					// The vertical split puts player 0 on the left, with 1 above 2 on the right.
					if (save.GraphicsSave.splitscreenMode == GraphicsSave.SplitscreenMode.Horizontal)
					{
						rect.width = 1f - num2;
						rect.height = 0.5f;
						rect.x = num2 * 0.5f;
						if (playerId == 0)
						{
							rect.y = 0.5f;
						}
						else
						{
							rect.width = 0.5f;
							rect.height = 0.5f;
							rect.y = 0f;
							rect.x = ((playerId == 1) ? 0f : 0.5f);
						}
					}
					else
					{
						rect.height = 1f - num2;
						rect.width = 0.5f;
						rect.y = num2 * 0.5f;
						if (playerId == 0)
						{
							rect.x = 0f;
						}
						else
						{
							rect.width = 0.5f;
							rect.height = 0.5f;
							rect.x = 0.5f;
							rect.y = ((playerId == 1) ? 0.5f : 0f);
						}
					}
				}
				else if (num == 4)
				{
					// Four players get fixed quadrants with no border: 0 top left, 1 top right, 2
					// bottom left, 3 bottom right. Counts above four leave the rect all zero.
					rect.width = (rect.height = 0.5f);
					rect.x = ((playerId == 0 || playerId == 2) ? 0f : 0.5f);
					rect.y = ((playerId == 0 || playerId == 1) ? 0.5f : 0f);
				}
				uiCam.rect = (cam.rect = rect);
			}
		}

		private void CheckForSplitScreenChanges()
		{
			// Redoes the layout only when the cached border or mode differs from the save; save is
			// null in single player, so this never fires there.
			if (save != null && (save.GraphicsSave.splitscreenBorderPercentage != cachedSplitscreenBorder || save.GraphicsSave.splitscreenMode != cachedSplitscreenMode))
			{
				InitializeCam(partyMember.LocalId);
			}
		}

		public void SetPartyMember(PartyMember spectator)
		{
			partyMember = spectator;
			controls.SetPartyMember(spectator);
		}

		private void SetState(SpectatorState spectatorState)
		{
			currentState = spectatorState;
			// The collider is on only while flying, and flying drops pitch and roll from the body
			// while keeping yaw.
			col.enabled = (currentState == SpectatorState.Flying);
			if (currentState == SpectatorState.Flying)
			{
				Debug.Log("Reset to flying");
				base.transform.eulerAngles = new Vector3(0f, base.transform.rotation.eulerAngles.y, 0f);
			}
		}

		private void SpectateCharacter(Character c)
		{
			characterSpectating = c;
			SetState(SpectatorState.Spectating);
			base.transform.position = characterSpectating.mLook.GetThirsPersonTarget().position;
			base.transform.rotation = characterSpectating.mLook.GetThirsPersonTarget().rotation;
		}

		/// <summary>
		/// Returns 0 both when nothing is followed and when the target is no longer in
		/// ActiveCharacters.
		/// </summary>
		private int indexOfSpectating()
		{
			if (characterSpectating == null)
			{
				return 0;
			}
			for (int i = 0; i < Character.ActiveCharacters.Count; i++)
			{
				if (Character.ActiveCharacters[i] == characterSpectating)
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// Walks forward at most Count steps with wraparound, skipping the current target and dead
		/// characters. With three characters, following 0 and with 1 dead, it checks 1, then picks
		/// 2; if none qualifies, the target stays.
		/// </summary>
		private void SpectateNext()
		{
			int num = indexOfSpectating();
			for (int i = 0; i < Character.ActiveCharacters.Count; i++)
			{
				num++;
				if (num >= Character.ActiveCharacters.Count)
				{
					num = 0;
				}
				if (characterSpectating == Character.ActiveCharacters[num])
				{
					continue;
				}
				if (!Character.ActiveCharacters[num].dead)
				{
					SpectateCharacter(Character.ActiveCharacters[num]);
					break;
				}
			}
		}

		/// <summary>
		/// Same walk, but backward. The final SetState resumes following the remembered target even
		/// when no new one was found, since flying does not clear it.
		/// </summary>
		private void SpecatatePrevious()
		{
			int num = indexOfSpectating();
			for (int i = 0; i < Character.ActiveCharacters.Count; i++)
			{
				num--;
				if (num < 0)
				{
					num = Character.ActiveCharacters.Count - 1;
				}
				if (characterSpectating == Character.ActiveCharacters[num])
				{
					continue;
				}
				if (!Character.ActiveCharacters[num].dead)
				{
					SpectateCharacter(Character.ActiveCharacters[num]);
					break;
				}
			}
			if (characterSpectating != null)
			{
				SetState(SpectatorState.Spectating);
			}
		}

		private void HandleOcclusion()
		{
			// Registers, every frame, with each RoomOcclusion whose collider on layer 31 lies
			// within 1 unit.
			int num = Physics.OverlapSphereNonAlloc(base.transform.position, 1f, roomOcclusionResults, 1 << ROOM_OCCLUSION_LAYER);
			for (int i = 0; i < num; i++)
			{
				RoomOcclusion componentInParent = roomOcclusionResults[i].GetComponentInParent<RoomOcclusion>();
				if (componentInParent != null)
				{
					componentInParent.AddSpectator(this);
				}
			}
		}

		private void Update()
		{
			HandleOcclusion();
			CheckForSplitScreenChanges();
			if (Input.GetKeyDown(KeyCode.Equals))
			{
				uiCam.enabled = !uiCam.enabled;
			}
			// With keyboard or mouse, the cursor is hidden and locked again every frame.
			if (controls.controller.type == ControllerType.Keyboard || controls.controller.type == ControllerType.Mouse)
			{
				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
			}
			if (controls.Pause)
			{
				HUD.Pause();
			}
			// While paused the spectator neither changes target nor flies. At most one of next,
			// previous and fly acts per frame, in that order.
			if (!HUD.IsPaused)
			{
				if (controls.SpectateNext)
				{
					SpectateNext();
				}
				else if (controls.SpectatePrevious)
				{
					SpecatatePrevious();
				}
				else if (controls.SwitchToFly)
				{
					SetState(SpectatorState.Flying);
				}
				// chatSystem must be set through SetChatSystem before any flying frame; flying
				// stops while the chat input is open.
				if (currentState == SpectatorState.Flying && !chatSystem.chatInputField.gameObject.activeSelf)
				{
					Fly();
				}
			}
		}

		/// <summary>
		/// Runs after all Update calls, so the camera follows this frame's pose of the character.
		/// </summary>
		private void LateUpdate()
		{
			if (currentState == SpectatorState.Spectating)
			{
				SpectateCharacter();
			}
		}

		private void SpectateCharacter()
		{
			// A followed character that is gone or destroyed sends the spectator back to flying.
			if (characterSpectating == null)
			{
				SetState(SpectatorState.Flying);
			}
			else
			{
				xRotater.transform.localRotation = Quaternion.identity;
				// Local characters are matched exactly. Others are eased at deltaTime*30, about
				// half the gap per frame at 60 fps. xRotater is reset so the target's rotation
				// alone sets the view.
				if (characterSpectating.phoView.Owner.IsLocal)
				{
					base.transform.position = characterSpectating.mLook.GetThirsPersonTarget().position;
					base.transform.rotation = characterSpectating.mLook.GetThirsPersonTarget().rotation;
				}
				else
				{
					base.transform.position = Vector3.Lerp(base.transform.position, characterSpectating.mLook.GetThirsPersonTarget().position, Time.deltaTime * 30f);
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, characterSpectating.mLook.GetThirsPersonTarget().rotation, Time.deltaTime * 30f);
				}
			}
		}

		private void Fly()
		{
			input.Set(controls.MoveHorizontal, 0f, controls.MoveVertical);
			// The direction uses xRotater.forward, so pitch lets forward input climb or dive.
			// Normalizing gives full speed for any nonzero input: 5 by default, or 10 with Run.
			// Zero input stops the body.
			input = xRotater.forward * controls.MoveVertical + base.transform.right * controls.MoveHorizontal;
			rb.velocity = input.normalized * (controls.Run ? (speed * 2f) : speed);
			Rotate();
		}

		private void Rotate()
		{
			// Sensitivity stays 1 without a save or for other device types.
			float mouseSenstivity = 1;
			if (partyMember.GameSaveData != null)
			{
				switch (controls.controller.type)
				{
					case ControllerType.Keyboard:
					case ControllerType.Mouse:
						mouseSenstivity = partyMember.GameSaveData.keyboardControls.mouseSensitivity;
						break;
					case ControllerType.Joystick:
						mouseSenstivity = partyMember.GameSaveData.gamepadControls.mouseSensitivity;
						break;
				}
			}
			// Look input 1 at deltaTime 0.016 with sensitivity 1 turns 0.016*100 = 1.6 degrees.
			// Yaw turns the body and pitch turns xRotater, negated so that positive LookVertical
			// looks up.
			float num = controls.LookHorizontal * Time.deltaTime * mouseSenstivity * mouseDefaultIncrease;
			float num2 = controls.LookVertical * Time.deltaTime * mouseSenstivity * mouseDefaultIncrease;
			base.transform.rotation *= Quaternion.Euler(0f, num, 0f);
			xRotater.transform.rotation *= Quaternion.Euler(0f - num2, 0f, 0f);
		}

		public ChatSystem ChatSystem
		{
			get
			{
				return chatSystem;
			}
		}

		public void SetChatSystem(ChatSystem chatSystem)
		{
			this.chatSystem = chatSystem;
		}

		public void SetXRotation(float x)
		{
			xRotater.localRotation = Quaternion.Euler(x, 0f, 0f);
		}
	}
}
