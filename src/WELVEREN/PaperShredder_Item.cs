/*
 * Shredder item that counts as on only when it is both plugged in and switched on. SetPower
 * follows the plug, and TogglePower flips the button only while plugged in. While the shredder is
 * on, ItemUpdate enables the jiggle and spins the gears up; when it is off, the gears spin down.
 * ShredItem is the RPC the interactable sends: it drops the target from any holder, then either
 * kills a Character and collapses it to zero scale, or shrinks and destroys other items toward
 * shredPoint. Explode swaps in the exploded mesh, spawns an explosion scaled by explosionRadius
 * and scores party points.
 */
using System;
using FIMSpace.Jiggling;
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class PaperShredder_Item : Item, Electronic
	{
		public bool IsOn
		{
			get
			{
				return this.pluggedIn && this.poweredOn;
			}
		}

		public Transform ShredPoint
		{
			get
			{
				return this.shredPoint;
			}
		}

		public bool IsPoweredOn()
		{
			return this.poweredOn;
		}

		/// <summary>
		/// input is the plug state, not the button. Unplugging also clears poweredOn, so after
		/// plugging back in the shredder stays off until TogglePower.
		/// </summary>
		public void SetPower(bool input)
		{
			this.pluggedIn = input;
			if (!input)
			{
				this.SetButtonOn(false);
			}
		}

		public bool IsExploded()
		{
			return this.exploded;
		}

		[ContextMenu("Test Explode")]
		[PunRPC]
		public void Explode()
		{
			Debug.Log("EXPLODING");
			this.meshFilter.mesh = this.explodedMesh;
			Explosion explosion = UnityEngine.Object.Instantiate<Explosion>(this.toSpawn, base.transform.position, base.transform.rotation);
			explosion.transform.localScale = new Vector3(this.explosionRadius, this.explosionRadius, this.explosionRadius);
			// Awards switchPoints (500 by default) to lastCharacter with the offSwitch message.
			GameMode.ScorePointPartyPoints(this.lastCharacter, this.switchPoints, this.offSwitch);
			this.exploded = true;
			this.unExplodeTime = Time.time + 1f;
			Debug.Log("WHADUHEK");
		}

		public PowerPlug GetPlug()
		{
			return this.myPlug;
		}

		protected override void Start()
		{
			base.Start();
			// The jiggler is fetched from this GameObject. ItemUpdate and the interactable both
			// use it, so it must exist here.
			this.jiggler = base.GetComponent<FJiggling_Active>();
		}

		/// <summary>
		/// Keeps the button material and poweredOn in step.
		/// </summary>
		private void SetButtonOn(bool isOn)
		{
			this.powerButton.UpdateMaterial(isOn);
			this.poweredOn = isOn;
		}

		public void TogglePower()
		{
			if (!this.pluggedIn)
			{
				return;
			}
			this.SetButtonOn(!this.poweredOn);
		}

		/// <summary>
		/// Runs on every client. The view ID must resolve to an object with an Item component.
		/// Sound and particles play before the lookup.
		/// </summary>
		[PunRPC]
		public void ShredItem(int itemId)
		{
			this.PlaySound(this.Shred_sfx, false, null);
			this.shred_vfx.Play();
			Item component = PhotonView.Find(itemId).GetComponent<Item>();
			if (component.myCharacter != null)
			{
				component.Drop();
			}
			if (component is Character)
			{
				(component as Character).ChangeHealth(-1000f, -1);
				Character character = component as Character;
				character.animController.AddBoneScaler(HumanBodyBones.Hips, Vector3.zero, 0.01f);
				character.bodyParts.ragdollRoot.transform.localScale = Vector3.zero;
				return;
			}
			component.ShrinkAndDestroy(2f, base.transform.right, this.shredPoint);
		}

		protected override void ItemUpdate()
		{
			base.ItemUpdate();
			this.jiggler.enabled = this.IsOn;
			this.SpinGears();
		}

		/// <summary>
		/// gearSpeed moves 0.5 per second toward 1 when on and toward 0 when off, clamped to [0,1],
		/// so a full spin-up or spin-down takes two seconds. The gears turn in opposite directions
		/// by shredderSpinSpeed × gearSpeed degrees per frame, not per second. Example: 100 at
		/// gearSpeed 0.5 gives 50 degrees each frame.
		/// </summary>
		private void SpinGears()
		{
			this.gearSpeed += Time.deltaTime * 0.5f * (this.IsOn ? 1f : -1f);
			this.gearSpeed = Mathf.Clamp(this.gearSpeed, 0f, 1f);
			this.rightGear.transform.Rotate(Vector3.right * this.shredderSpinSpeed * this.gearSpeed, Space.Self);
			this.leftGear.transform.Rotate(Vector3.right * (-this.shredderSpinSpeed) * this.gearSpeed, Space.Self);
		}

		/// <summary>
		/// Turns the component back on after the base update, whatever isMine is.
		/// </summary>
		protected override void UpdateDetectableState(bool isMine)
		{
			base.UpdateDetectableState(isMine);
			base.enabled = true;
		}

		[FoldoutAttribute("Electronic Properties", false)]
		public float explosionRadius = 3f;

		[FoldoutAttribute("Electronic Properties", false)]
		public PowerPlug myPlug;

		[FoldoutAttribute("Electronic Properties", false)]
		public Mesh explodedMesh;

		[FoldoutAttribute("Electronic Properties", false)]
		public MeshFilter meshFilter;

		[FoldoutAttribute("Electronic Properties", false)]
		public Explosion toSpawn;

		[SerializeField]
		[FoldoutAttribute("Electronic Debug", false)]
		private bool pluggedIn;

		[FoldoutAttribute("Electronic Debug", false)]
		[SerializeField]
		private bool poweredOn;

		[SerializeField]
		[FoldoutAttribute("Electronic Debug", false)]
		private bool exploded;

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private Transform shredPoint;

		[FoldoutAttribute("Shredder Setup", false)]
		[SerializeField]
		private PaperShredder_Interactable paperShredder_interactable;

		[FoldoutAttribute("Shredder Setup", false)]
		[SerializeField]
		private ParticleSystem shred_vfx;

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private Transform leftGear;

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private Transform rightGear;

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private InteractableButton powerButton;

		[FoldoutAttribute("Shredder SFX", false)]
		public string Shred_sfx = "Play_Shred";

		[SerializeField]
		[FoldoutAttribute("Shredder Setup", false)]
		private float shredderSpinSpeed = 100f;

		public string offSwitch = "Exploded";

		private int switchPoints = 500;

		public FJiggling_Active jiggler;

		private float gearSpeed;

		private float unExplodeTime;
	}
}
