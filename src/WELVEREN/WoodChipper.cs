/*
 * Wood chipper that powers itself from its key slot. Each frame it turns on when a key is present
 * and off when the key is gone, and spins its rollers while on. SetPower switches the jiggle,
 * sound, smoke and light material. The on state goes through the Photon stream, and remote copies
 * call SetPower only when the state changes. Chip is the RPC sent by WoodChipperZone. It drops the
 * target, tints the particles with the item's colour, and kills characters or spins other items
 * toward shredPoint. An electronic is chipped together with its plug.
 */
using FIMSpace.Jiggling;
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class WoodChipper : WELVERENObject
	{
		protected override void Awake()
		{
			base.Awake();
			// Reparents the camera point to the chipper's parent, so it stops following this
			// transform's own movement.
			this.cameraPoint.transform.parent = base.transform.parent;
		}

		protected override void WriteStream(PhotonStream stream)
		{
			base.WriteStream(stream);
			// One bool goes after the base data; ReadStream reads it at the same position.
			stream.SendNext(this.isOn);
		}

		protected override void ReadStream(PhotonStream stream)
		{
			base.ReadStream(stream);
			bool receivedOn = (bool)stream.ReceiveNext();
			// Applying the value only on a change keeps the on/off sounds from replaying with
			// every stream update.
			if (receivedOn != this.isOn)
			{
				this.SetPower(receivedOn);
			}
		}

		private void Update()
		{
			if (this.IsOn)
			{
				// The rollers turn rollSpeed degrees per second in opposite directions about their
				// local X.
				this.topRoller.Rotate(Vector3.right * this.rollSpeed * Time.deltaTime, Space.Self);
				this.bottomRoller.Rotate(Vector3.right * -this.rollSpeed * Time.deltaTime, Space.Self);
				if (!this.keySlot.HasKey)
				{
					this.SetPower(false);
				}
			}
			else if (this.keySlot.HasKey)
			{
				this.SetPower(true);
			}
		}

		private void SetPower(bool isOn)
		{
			this.isOn = isOn;
			if (isOn)
			{
				this.activeJiggle.enabled = true;
				this.PlaySound(this.woodChipperOn, false, null);
				this.smoke.Play();
				this.lightMesh.material = this.powerOn;
			}
			else
			{
				this.activeJiggle.enabled = false;
				this.PlaySound(this.WoodChipper_Off, false, null);
				this.smoke.Stop();
				this.lightMesh.material = this.powerOff;
			}
		}

		[SerializeField]
		[FoldoutAttribute("FX", false)]
		private float rollSpeed = 80f;

		[SerializeField]
		[FoldoutAttribute("Setup", false)]
		private Transform cameraPoint;

		[SerializeField]
		[FoldoutAttribute("Setup", false)]
		private FJiggling_Active activeJiggle;

		[SerializeField]
		[FoldoutAttribute("Debug", false)]
		private bool isOn;

		[FoldoutAttribute("FX", false)]
		[SerializeField]
		private ParticleSystem[] systems;

		[FoldoutAttribute("FX", false)]
		[SerializeField]
		private Transform topRoller;

		[FoldoutAttribute("FX", false)]
		[SerializeField]
		private Transform bottomRoller;

		[FoldoutAttribute("FX", false)]
		[SerializeField]
		private ParticleSystem smoke;

		[FoldoutAttribute("FX", false)]
		[SerializeField]
		private Material powerOff;

		[FoldoutAttribute("FX", false)]
		[SerializeField]
		private Material powerOn;

		[FoldoutAttribute("FX", false)]
		[SerializeField]
		private MeshRenderer lightMesh;

		private ParticleSystem.MainModule mainCache;

		[FoldoutAttribute("Setup", false)]
		[SerializeField]
		private KeySlot keySlot;

		[SerializeField]
		[FoldoutAttribute("SOUNDS", false)]
		private string Play_SOUND;

		private string woodChipperOn = "WoodChipper_On";

		[SerializeField]
		[FoldoutAttribute("SOUNDS", false)]
		private string Stop_SOUND;

		[SerializeField]
		[FoldoutAttribute("SOUNDS", false)]
		private string Chip_SOUND;

		private string WoodChipper_Grind = "WoodChipper_Grind";

		private string WoodChipper_Spew = "WoodChipper_Spew";

		private string WoodChipper_Off = "WoodChipper_Off";

		[SerializeField]
		private Transform shredPoint;

		public bool IsOn
		{
			get
			{
				return this.isOn;
			}
		}

		/// <summary>
		/// Runs on all clients. Characters are not disabled; they lose 1000 health, have their
		/// camera forced to cameraPoint and their hips scaled down. Other items are disabled and
		/// spun toward shredPoint.
		/// </summary>
		[PunRPC]
		public void Chip(int toChipId)
		{
			this.PlaySound(this.WoodChipper_Grind, false, null);
			this.PlaySound(this.WoodChipper_Spew, false, null);
			Item component = PhotonView.Find(toChipId).GetComponent<Item>();
			if (component.myCharacter != null)
			{
				component.Drop();
			}
			if (!(component is Character))
			{
				component.Disable(false);
			}
			for (int i = 0; i < this.systems.Length; i++)
			{
				// main is a struct that forwards to its particle system, so assigning through the
				// cached copy recolours every system.
				this.mainCache = this.systems[i].main;
				this.mainCache.startColor = component.myColor;
			}
			// Every system is tinted but only the first one plays, so the array must hold at least
			// one.
			this.systems[0].Play();
			if (component is Character)
			{
				(component as Character).ChangeHealth(-1000f, -1);
				Character character = component as Character;
				character.mLook.ForceOverridePoint(this.cameraPoint);
				character.animController.AddBoneScaler(HumanBodyBones.Hips, Vector3.zero, 0.25f);
				Debug.LogError("Chipped character.");
			}
			else
			{
				component.StartCoroutine(component.ShrinkAndSpin(2f, base.transform.right, this.shredPoint));
			}
			// A plug recurses locally into its electronic and returns, so each client chips both.
			// An electronic only spins its plug, without a second Chip.
			if (component is PowerPlug)
			{
				this.Chip((component as PowerPlug).myElectronic.phoView.ViewID);
				return;
			}
			if (component is Electronic)
			{
				PowerPlug plug = (component as Electronic).GetPlug();
				if (plug != null)
				{
					plug.StartCoroutine(plug.ShrinkAndSpin(2f, base.transform.right, this.shredPoint));
				}
			}
		}
	}
}
