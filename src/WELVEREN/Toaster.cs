/*
 * Runs an electronic item whose power state depends on both its input and whether it has exploded.
 * Explode is a Photon RPC. It spawns an explosion scaled to explosionRadius, swaps in the exploded
 * mesh, marks the toaster exploded and awards the last character switchPoints. While a character
 * holds its plug, the toaster cannot be detected.
 */
namespace WELVEREN
{
	using Homebrew;
	using Photon.Pun;
	using UnityEngine;

	public class Toaster : Item, Electronic
	{
		[FoldoutAttribute("Electronic Properties")]
		public Transform cable;
		[FoldoutAttribute("Electronic Properties")]
		public ConfigurableJoint startJoint;
		[FoldoutAttribute("Electronic Properties")]
		public float connectedMassMultiplier = 1.0f;
		[FoldoutAttribute("Electronic Properties")]
		public float explosionRadius = 3.0f;
		public string offSwitch = "Exploded";
		/// <summary>
		/// Points awarded to lastCharacter each time Explode runs, labelled with offSwitch.
		/// </summary>
		private int switchPoints = 500;
		[FoldoutAttribute("Electronic Properties")]
		public PowerPlug myPlug;
		[FoldoutAttribute("Electronic Properties")]
		public Explosion toSpawn;
		[FoldoutAttribute("Electronic Properties")]
		public Mesh explodedMesh;
		[FoldoutAttribute("Electronic Properties")]
		public MeshFilter meshFilter;

		protected bool poweredOn;
		protected bool exploded;
		private float unExplodeTime;

		protected override void Start()
		{
			base.Start();

			//required so we can bounce in the right direction
			cable.parent = HierarchyManager.VisualJoints;
		}

		public void SetPower(bool input)
		{
			// Once exploded, even SetPower(true) leaves it off.
			poweredOn = input && !exploded;
		}

		[PunRPC]
		public override void PickUp(int characterId)
		{
			base.PickUp(characterId);

			if(startJoint)
			{
				// Scales the connected body's mass as the cable's start joint sees it when the
				// toaster is picked up.
				startJoint.connectedMassScale = connectedMassMultiplier;
			}
		}

		public override bool IsDetectableByCharacter(Character detector)
		{
			//if we are held by someone, then don't detect!
			return base.IsDetectableByCharacter(detector) && myPlug.GetCharacter() == null;
		}

		#region exploding

		[PunRPC]
		public void Explode()
		{
			Explosion newExplosion = Instantiate(toSpawn, transform.position, transform.rotation);
			// The scale is uniform and equals explosionRadius, so the default gives (3, 3, 3).
			newExplosion.transform.localScale = new Vector3(explosionRadius, explosionRadius, explosionRadius);

			exploded = true;

			unExplodeTime = Time.time + 1.0f;

			//update mesh
			meshFilter.mesh = explodedMesh;

			GameMode.ScorePointPartyPoints(lastCharacter, switchPoints, offSwitch);
		}
		#endregion

		#region electronics stuff
		public bool IsPoweredOn()
		{
			return poweredOn;
		}
		public bool IsExploded()
		{
			return exploded;
		}

		public Vector3 ElectronicPosition()
		{
			return transform.position;
		}

		public PowerPlug GetPlug()
		{
			return myPlug;
		}
		#endregion
	}
}
