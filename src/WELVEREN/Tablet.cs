/*
 * Runs a handheld tablet that, when used, attaches itself to the holder's camera and its HUD to
 * the UI camera. It then opens the HUD and blocks movement, mouse look and the reticle until use
 * ends. While in use, LateUpdate re-pins both each frame, and PreStretchLateUpdate puts the
 * right-hand IK target in front of and to the right of the camera. Use ends on pause, or when drop
 * is pressed while the HUD is at its home screen. In that second case a flag makes the next
 * DropButtonDown swallow that press instead of also dropping the tablet.
 */
namespace WELVEREN
{
	using Homebrew;
	using UnityEngine;

	public class Tablet : Item
	{
		private string startUse = "Head_Camera_On";
		private string stopUse = "Head_Camera_Off";

		[FoldoutAttribute("Tablet HUD")]
		[SerializeField]
		private TabletHUD tabletHUD;
		/// <summary>
		/// Set when the exit condition sees drop pressed at the home screen. Reset by the next
		/// DropButtonDown, which it consumes.
		/// </summary>
		private bool justExitedUsed = false;

		[SerializeField]
		[FoldoutAttribute("Tablet Position Propeties")]
		private float forwardAmount = 0.4f;
		[SerializeField]
		[FoldoutAttribute("Tablet Position Propeties")]
		private float rightAmount = 0.2f;
		[SerializeField]
		[FoldoutAttribute("Tablet Position Propeties")]
		private float upAmount = 0.0f;
		[FoldoutAttribute("Tablet Position Propeties")]
		[SerializeField]
		private Vector3 rotationOffset = new Vector3(0.0f, 0.0f, -90.0f);

		protected override void Start()
		{
			base.Start();

			// The HUD starts inactive and is opened only when the tablet is used.
			tabletHUD.gameObject.SetActive(false);
		}

		protected override void InitializeControlMessages()
		{
			base.InitializeControlMessages();
		}
		#region held state
		protected override void EnterHeldState()
		{
			base.EnterHeldState();

			SetItemControlMessages(new string[] { "Use", "Throw", "Move" });
			SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
		}
		#endregion

		#region being used state

		protected override void EnterBeingUsedState()
		{
			transform.parent = myCharacter.cameras.Camera.transform;

			tabletHUD.transform.parent = myCharacter.cameras.UICam.transform;
			tabletHUD.Open(myCharacter);

			SetItemControlMessages(new string[] { "Stop Using" });
			SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.Drop });

			PlaySound(startUse);

			rightHandTarget = GetCharacter().iKController.commonHandTargets.customTarget;
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();

			if(CurrentItemState == ItemState.BeingUsed)
			{
				tabletHUD.transform.localRotation = Quaternion.identity;

				// Both the HUD and the tablet sit forwardAmount ahead along their camera parent's
				// forward axis, 0.4 by default. Only the tablet is then raised by upAmount.
				// rightAmount is not applied here; it is used only for the hand target.
				tabletHUD.transform.localPosition = transform.localPosition = Vector3.zero + Vector3.forward * forwardAmount;
				transform.localPosition += Vector3.up * upAmount;

				// Multiplying by identity leaves just the Euler offset. The default (0, 0, -90)
				// rolls the tablet a quarter turn.
				transform.localRotation = Quaternion.identity * Quaternion.Euler(rotationOffset);
			}
		}

		protected override void UpdateBeingUsedState()
		{
			AllowReticle = false;
			AllowCharacterMovement = false;
			AllowCharacterMouseLook = false;
		}

		public override void DropButtonDown()
		{
			// Swallows the single drop press that ended use, so the tablet stays in hand.
			if(justExitedUsed)
			{
				justExitedUsed = false;
				return;
			}

			base.DropButtonDown();
		}

		protected override void ExitBeingUsedState()
		{
			ChildToHand();
			// dont destroy so can stay in level
			tabletHUD.transform.parent = transform;
			// Reparented under the tablet so the HUD travels with the item once it is put away.
			tabletHUD.Close();

			AllowReticle = true;
			AllowCharacterMovement = true;
			AllowCharacterMouseLook = true;
		}

		protected override bool ExitBeingUsedStateCondition()
		{
			// Pausing always ends use, whatever screen the HUD shows.
			if(myCharacter.IsPaused())
			{
				return true;
			}

			if(GetCharacter().controls.dropDown && tabletHUD.AtHomeScreen())
			{
				justExitedUsed = true;
			}

			return justExitedUsed;
		}
		#endregion

		public override void PreStretchLateUpdate()
		{
			base.PreStretchLateUpdate();

			// With the defaults, the target is camera position + forward × 0.4 + right × 0.2. It
			// is rotated by the camera rotation combined with the same offset as the tablet, so
			// the hand lines up with it.
			GetCharacter().iKController.commonHandTargets.SetCustomHandTarget(
				GetCharacter().cameras.GetCurrentPosition() +
				GetCharacter().cameras.GetCurrentForwardVector() * forwardAmount +
				GetCharacter().cameras.GetRightVector() * rightAmount,
				GetCharacter().cameras.GetCurrentRotation() * Quaternion.Euler(rotationOffset));
		}
	}
}
