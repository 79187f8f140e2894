/*
 * Lets a character use the shredder. When the shredder is on and the interactor is a Baby with
 * empty hands, the Baby itself is pulled in; otherwise an item the interactor holds is shredded
 * when the interaction completes. ShredBaby pins the Baby's ragdoll hands to the shredder's hand
 * targets, turns off gravity and plays the ragdoll. Then FixedUpdateInteracting pushes body parts
 * along the shred point's up axis and moves handControl against it each physics step, and
 * PostStretchLateUpdate copies the hand poses onto puppet muscle targets.
 * ExitInteractingStateCondition ends the pull, and CompleteInteraction sends the ShredItem RPC and
 * calls DoneShreddingCharacter to reverse ShredBaby's setup.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class PaperShredder_Interactable : Interactable
	{
		/// <summary>
		/// Mirrors the item's IsOn, which requires the shredder to be both plugged in and switched
		/// on.
		/// </summary>
		private bool CanShred
		{
			get
			{
				return this.paperShredder_item.IsOn;
			}
		}

		protected override void Start()
		{
			base.Start();
			// Keeps the inspector right-hand target so a normal interaction can restore it after a
			// pull has cleared it.
			this.rightHandOriginal = this.rightHandTarget;
			// Records where handControl starts so each pull can reset it before moving it again.
			this.handControlStartLocalPos = this.handControl.localPosition;
		}

		protected override void EnterInteractingState()
		{
			base.EnterInteractingState();
			// The interacting character must itself be a Baby holding nothing for the pull to
			// start; any other case falls through to a plain right-hand interaction.
			if (this.CanShred && Interacting is Baby && Interacting.inventory.curItem == null)
			{
				this.leftHandTarget = this.shredBaby_leftHand;
				this.rightHandTarget = this.shredBaby_rightHand;
				// Starting shred_timer at zero makes ExitInteractingStateCondition end the pull
				// after shred_animation_length seconds.
				this.shred_timer = 0f;
				this.force_timer = this.addForce_cooldown;
				this.ShredBaby(Interacting as Baby);
				// CompleteInteraction moves these colliders back to Layers.Item.
				this.colliders.SetLayers(Layers.IgnoreRagdoll);
				return;
			}
			this.leftHandTarget = null;
			this.rightHandTarget = this.rightHandOriginal;
		}

		/// <summary>
		/// Does work only while a Baby is being pulled. Each physics step adds a velocity change of
		/// force_amount along ShredPoint.up to the feet, root and head, keeps both hands kinematic,
		/// and moves handControl 0.35 / shred_animation_length units per second against that axis.
		/// Example: with length 3 it moves about 0.117 per second, 0.35 over the whole pull.
		/// </summary>
		protected override void FixedUpdateInteracting()
		{
			if (this.shredding != null)
			{
				this.shred_timer += Time.deltaTime;
				this.force_timer += Time.deltaTime;
				Vector3 vector = this.paperShredder_item.ShredPoint.up;
				vector *= this.force_amount;
				this.shredding.bodyParts.ragdollLeftFoot.AddForce(vector, ForceMode.VelocityChange);
				this.shredding.bodyParts.ragdollRightFoot.AddForce(vector, ForceMode.VelocityChange);
				this.shredding.bodyParts.ragdollRoot.AddForce(vector, ForceMode.VelocityChange);
				this.shredding.bodyParts.ragdollHead.AddForce(vector, ForceMode.VelocityChange);
				this.shredding.bodyParts.ragdollRightHand.isKinematic = true;
				this.shredding.bodyParts.ragdollLeftHand.isKinematic = true;
				this.shredding.bodyParts.ragdollLeftHand.transform.LocalReset();
				this.shredding.bodyParts.ragdollRightHand.transform.LocalReset();
				this.handControl.transform.position -= this.paperShredder_item.ShredPoint.up * (Time.deltaTime / this.shred_animation_length) * 0.35f;
			}
		}

		/// <summary>
		/// Runs after stretching so the copied poses win. Muscle 14 follows the right hand and
		/// muscle 10 the left, the same indices ShredBaby switches to mapped position.
		/// </summary>
		public override void PostStretchLateUpdate()
		{
			base.PostStretchLateUpdate();
			if (this.shredding != null)
			{
				this.shredding.ragdoll.puppetMaster.muscles[14].target.position = this.shredding.bodyParts.ragdollRightHand.position;
				this.shredding.ragdoll.puppetMaster.muscles[14].target.rotation = this.shredding.bodyParts.ragdollRightHand.rotation;
				this.shredding.ragdoll.puppetMaster.muscles[10].target.position = this.shredding.bodyParts.ragdollLeftHand.position;
				this.shredding.ragdoll.puppetMaster.muscles[10].target.rotation = this.shredding.bodyParts.ragdollLeftHand.rotation;
			}
		}

		/// <summary>
		/// While pulling, the interaction ends when someone picks the Baby up (myCharacter set),
		/// the shredder turns off, the Baby dies, or the timer reaches shred_animation_length.
		/// Without a pull, the base rule decides.
		/// </summary>
		protected override bool ExitInteractingStateCondition()
		{
			if (this.shredding)
			{
				if (this.shredding.myCharacter)
				{
					return true;
				}
				if (!this.paperShredder_item.IsOn)
				{
					return true;
				}
				if (this.shredding.dead)
				{
					return true;
				}
				if (!this.CanShred || this.shred_timer >= this.shred_animation_length)
				{
					return true;
				}
			}
			else
			{
				return base.ExitInteractingStateCondition();
			}
			return false;
		}

		/// <summary>
		/// A full-length pull sends ShredItem for the Baby, and only the client that owns the
		/// Baby's view sends it. Otherwise a locally owned interactor holding an item gets that
		/// item shredded. RpcTarget.All makes every client run ShredItem. The base completion, the
		/// cleanup and the layer restore run whether or not an RPC was sent.
		/// </summary>
		protected override void CompleteInteraction()
		{
			if (this.CanShred && this.shredding && this.shred_timer >= this.shred_animation_length && this.shredding.phoView.IsMine)
			{
				this.paperShredder_item.phoView.RPC("ShredItem", RpcTarget.All, new object[]
				{
					this.shredding.phoView.ViewID
				});
			}
			else if (this.CanShred && Interacting.phoView.IsMine && Interacting.inventory.curItem != null)
			{
				this.paperShredder_item.phoView.RPC("ShredItem", RpcTarget.All, new object[]
				{
					Interacting.inventory.curItem.phoView.ViewID
				});
			}
			base.CompleteInteraction();
			this.DoneShreddingCharacter();
			this.colliders.SetLayers(Layers.Item);
		}

		/// <summary>
		/// Undoes ShredBaby step by step. It halves the jiggle frequency and divides the tilt by
		/// three to reverse the doubling and tripling, stops the ragdoll, and restores body
		/// physics, angular limits, gravity and collisions with the shredder. It also parents the
		/// hands back under their muscle targets with position mapping off. Clearing shredding last
		/// stops the per-step work elsewhere. Without a pull it returns at once, so the jiggle is
		/// rescaled only after ShredBaby ran.
		/// </summary>
		private void DoneShreddingCharacter()
		{
			if (!this.shredding)
			{
				return;
			}
			this.paperShredder_item.jiggler.JiggleFrequency /= 2f;
			this.paperShredder_item.jiggler.JiggleTiltValue /= 3f;
			this.shredding.ragdoll.Stop();
			this.shredding.GetRigidbody().isKinematic = false;
			this.shredding.ragdoll.puppetMaster.angularLimits = true;
			this.shredding.ragdoll.EnableGravity();
			this.shredding.ragdoll.FixArm(true);
			this.shredding.ragdoll.FixLeftArm(true);
			this.shredding.ragdoll.ragdollColliders.IgnoreColliders(this.paperShredder_item.colliders.colliders, false);
			this.shredding.bodyParts.ragdollRightHand.isKinematic = false;
			this.shredding.bodyParts.ragdollLeftHand.isKinematic = false;
			this.shredding.bodyParts.ragdollRightHand.transform.parent = this.shredding.ragdoll.puppetMaster.muscles[14].target;
			this.shredding.bodyParts.ragdollLeftHand.transform.parent = this.shredding.ragdoll.puppetMaster.muscles[10].target;
			this.shredding.ragdoll.puppetMaster.muscles[14].props.mapPosition = false;
			this.shredding.ragdoll.puppetMaster.muscles[10].props.mapPosition = false;
			this.shredding = null;
		}

		/// <summary>
		/// Sets shredding first, because every other method keys off it. Makes the body kinematic,
		/// plays the ragdoll for shred_animation_length, forces the third-person camera to
		/// cameraPoint, sets walking to 0, and turns off gravity and angular limits. Both hands
		/// become kinematic children of the shredder's hand targets, and the ragdoll ignores the
		/// shredder item's colliders until DoneShreddingCharacter.
		/// </summary>
		private void ShredBaby(Baby baby)
		{
			this.shredding = baby;
			baby.GetRigidbody().isKinematic = true;
			this.shredding.ragdoll.Play(this.shred_animation_length, false);
			baby.mLook.ForceUseThirdPersonOverridePoint(this.cameraPoint);
			baby.ragdoll.DisableGravity();
			baby.animController.SetInteger(StaticStrings.WALKING, 0);
			baby.ragdoll.puppetMaster.angularLimits = false;
			this.paperShredder_item.jiggler.JiggleFrequency *= 2f;
			this.paperShredder_item.jiggler.JiggleTiltValue *= 3f;
			// Resets handControl so the drift from an earlier pull does not add up.
			this.handControl.localPosition = this.handControlStartLocalPos;
			this.rightHandTarget = null;
			this.leftHandTarget = null;
			baby.ragdoll.FixArm(true);
			baby.ragdoll.FixLeftArm(true);
			baby.ragdoll.ragdollColliders.IgnoreColliders(this.paperShredder_item.colliders.colliders, true);
			baby.bodyParts.ragdollRightHand.isKinematic = true;
			baby.bodyParts.ragdollLeftHand.isKinematic = true;
			baby.bodyParts.ragdollRightHand.transform.parent = this.shredBaby_rightHand.transform;
			baby.bodyParts.ragdollLeftHand.transform.parent = this.shredBaby_leftHand.transform;
			baby.ragdoll.puppetMaster.muscles[14].props.mapPosition = true;
			baby.ragdoll.puppetMaster.muscles[10].props.mapPosition = true;
		}

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private HandTarget shredBaby_leftHand;

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private HandTarget shredBaby_rightHand;

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private PaperShredder_Item paperShredder_item;

		[FoldoutAttribute("Shredder Setup", false)]
		[SerializeField]
		private Transform cameraPoint;

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private Transform handControl;

		[SerializeField]
		[FoldoutAttribute("Animate Shred Properties", false)]
		private float shred_animation_length = 3f;

		[SerializeField]
		[FoldoutAttribute("Animate Shred Properties", false)]
		private float addForce_cooldown = 0.5f;

		[SerializeField]
		[FoldoutAttribute("Shredder Debug", false)]
		private Baby shredding;

		private Vector3 handControlStartLocalPos;

		private HandTarget rightHandOriginal;

		private float shred_timer;

		private float force_timer;

		/// <summary>
		/// Velocity change, in units per second, applied to each of four body parts every physics
		/// step during a pull.
		/// </summary>
		[FoldoutAttribute("Animate Shred Properties", false)]
		[SerializeField]
		private float force_amount;
	}
}
