/*
 * Polls one Rewired Player once per frame and caches button presses and axes, which Spectator
 * reads through properties. SetPartyMember must run first to supply the Player. Keyboard and mouse
 * use raw axes, joysticks use GetAxis, and custom controllers ease the look input.
 * GetControlButtonName turns an action name into the name of the element bound to it on the active
 * device.
 */
using UnityEngine;
using Rewired;

namespace WELVEREN
{
	public class SpectatorControls : MonoBehaviour
	{
		private Player player;

		private PartyMember partyMember;

		/// <summary>
		/// Refreshed each frame from the save for the active device type; false when there is no
		/// save.
		/// </summary>
		private bool invertY;

		/// <summary>
		/// Button-down flags, true only on the frame of the press.
		/// </summary>
		private bool spectateNext;

		private bool spectatePrevious;

		private bool flyMode;

		private string category = "Default";

		private string layout = "Default";

		private float moveHorizontal;

		private float moveVertical;

		private float lookHorizontal;

		private float lookVertical;

		private bool pause;

		private bool run;

		private ControllerMap currentMap;

		public bool SpectateNext
		{
			get
			{
				return spectateNext;
			}
		}

		public bool SpectatePrevious
		{
			get
			{
				return spectatePrevious;
			}
		}

		public bool SwitchToFly
		{
			get
			{
				return flyMode;
			}
		}

		public float MoveHorizontal
		{
			get
			{
				return moveHorizontal;
			}
		}

		public float MoveVertical
		{
			get
			{
				return moveVertical;
			}
		}

		public float LookHorizontal
		{
			get
			{
				return lookHorizontal;
			}
		}

		public float LookVertical
		{
			get
			{
				return lookVertical;
			}
		}

		public bool Run
		{
			get
			{
				return run;
			}
		}

		public bool Pause
		{
			get
			{
				return pause;
			}
		}

		public void SetPartyMember(PartyMember partyMember)
		{
			this.partyMember = partyMember;
			player = partyMember.GetPlayer();
		}

		/// <summary>
		/// Looked up again on each access, so it can change between reads within one call.
		/// </summary>
		public Controller controller
		{
			get
			{
				return player.controllers.GetLastActiveController();
			}
		}

		/// <summary>
		/// Returns the element name of the first binding whose action descriptive name matches
		/// exactly, or empty for no controller, no map or no match. Keyboard falls back to the
		/// mouse map and mouse to the keyboard map; joysticks have no fallback.
		/// </summary>
		public string GetControlButtonName(string action)
		{
			if (controller == null)
			{
				return string.Empty;
			}
			currentMap = player.controllers.maps.GetMap(controller.type, controller.id, category, layout);
			if (currentMap == null)
			{
				Debug.LogError("Controller map is null for type " + controller.type);
				return string.Empty;
			}
			for (int i = 0; i < currentMap.AllMaps.Count; i++)
			{
				if (currentMap.AllMaps[i].actionDescriptiveName == action)
				{
					return currentMap.AllMaps[i].elementIdentifierName;
				}
			}
			Controller fallbackController = null;
			if (this.controller.type == ControllerType.Keyboard)
			{
				fallbackController = player.controllers.Mouse;
			}
			else if (this.controller.type == ControllerType.Mouse)
			{
				fallbackController = player.controllers.Keyboard;
			}
			if (fallbackController != null)
			{
				currentMap = player.controllers.maps.GetMap(fallbackController.type, fallbackController.id, category, layout);
				// The fallback map may be missing as well.
				if (currentMap == null)
				{
					return string.Empty;
				}
				for (int j = 0; j < currentMap.AllMaps.Count; j++)
				{
					if (currentMap.AllMaps[j].actionDescriptiveName == action)
					{
						return currentMap.AllMaps[j].elementIdentifierName;
					}
				}
			}
			return string.Empty;
		}

		public Controls.Type GetControlType()
		{
			if (controller == null)
			{
				// Custom controllers count as MOBILE, and any other type as Keyboard.
				return Controls.Type.NONE;
			}
			if (controller.type == ControllerType.Mouse || controller.type == ControllerType.Keyboard)
			{
				return Controls.Type.Keyboard;
			}
			if (controller.type == ControllerType.Joystick)
			{
				return Controls.Type.Joystick;
			}
			if (controller.type == ControllerType.Custom)
			{
				return Controls.Type.MOBILE;
			}
			return Controls.Type.Keyboard;
		}

		private void Update()
		{
			// Buttons are read before the controller check, so they update even with no active
			// controller, while the axes keep their last values. Fly is INTERACT, next is ACTION
			// and previous is THROW.
			flyMode = player.GetButtonDown(StaticStrings.INTERACT);
			spectateNext = player.GetButtonDown(StaticStrings.ACTION);
			spectatePrevious = player.GetButtonDown(StaticStrings.THROW);
			pause = player.GetButtonDown(Controls.Pause_string);
			run = player.GetButton(StaticStrings.RUN);
			if (controller != null)
			{
				switch (controller.type)
				{
				case ControllerType.Keyboard:
				case ControllerType.Mouse:
					invertY = ((partyMember != null && partyMember.GameSaveData != null) ? partyMember.GameSaveData.keyboardControls.invertY : false);
					moveHorizontal = player.GetAxisRaw(StaticStrings.MOVEHORIZONTAL);
					moveVertical = player.GetAxisRaw(StaticStrings.MOVEVERTICAL);
					lookHorizontal = player.GetAxisRaw(StaticStrings.LOOKHORIZONTAL);
					// invertY flips the look sign: a raw 0.5 becomes -0.5.
					lookVertical = player.GetAxisRaw(StaticStrings.LOOKVERTICAL) * (float)((!invertY) ? 1 : (-1));
					break;
				case ControllerType.Joystick:
					invertY = ((partyMember != null && partyMember.GameSaveData != null) ? partyMember.GameSaveData.gamepadControls.invertY : false);
					lookHorizontal = player.GetAxis(StaticStrings.LOOKHORIZONTAL);
					lookVertical = player.GetAxis(StaticStrings.LOOKVERTICAL) * (float)((!invertY) ? 1 : (-1));
					moveHorizontal = player.GetAxis(StaticStrings.MOVEHORIZONTAL);
					moveVertical = player.GetAxis(StaticStrings.MOVEVERTICAL);
					break;
				case ControllerType.Custom:
					moveHorizontal = player.GetAxis(StaticStrings.MOVEHORIZONTAL);
					moveVertical = player.GetAxis(StaticStrings.MOVEVERTICAL);
					// Custom look input eases at deltaTime*15, about a quarter of the gap per
					// frame at 60 fps, and ignores invertY.
					lookHorizontal = Mathf.Lerp(lookHorizontal, player.GetAxis(StaticStrings.LOOKHORIZONTAL), Time.deltaTime * 15f);
					lookVertical = Mathf.Lerp(lookVertical, player.GetAxis(StaticStrings.LOOKVERTICAL), Time.deltaTime * 15f);
					break;
				}
			}
		}
	}
}
