/*
 * Turns the character into a growing tree. The tree mesh is instantiated once per buff and reused,
 * scaled up from zero width while the buff lasts, and meanwhile the character steadily regains
 * health and energy and loses sickness. On removal the mesh is hidden and kept on the buff's
 * object, while its particle system moves to the effects parent to play the shedding effect.
 */
using System;
using FIMSpace.Jiggling;
using UnityEngine;

namespace WELVEREN
{
	public class TreeBuff : Buff
	{
		protected override void ApplyBuff()
		{
			base.ApplyBuff();
			this.grown = false;
			this.toBuff.animController.SetTrigger(this.treeFormTrigger);
			// The prefab is instantiated on first use only; later applications reuse the same
			// mesh, jiggle and particle components.
			if (!this.treeMesh)
			{
				this.treeMesh = UnityEngine.Object.Instantiate<GameObject>(this.treeMeshPrefab, this.toBuff.transform.position, this.toBuff.transform.rotation);
				this.treeJiggle = this.treeMesh.GetComponent<FJiggling_Active>();
				this.treeParticles = this.treeMesh.GetComponentInChildren<ParticleSystem>();
			}
			this.buffTimer = 0f;
			this.treeMesh.transform.parent = this.toBuff.transform;
			this.treeMesh.transform.LocalReset();
			this.treeParticles.transform.parent = this.treeMesh.transform;
			this.treeParticles.transform.LocalReset();
			// Width and depth start at zero with full height, so the tree grows outward from
			// nothing.
			this.treeMesh.transform.localScale = new Vector3(0f, 1f, 0f);
			this.treeMesh.SetActive(true);
			SoundManager.PlaySound(this.treeDaddyGrow, this.toBuff.gameObject);
		}

		protected override void DuringBuff()
		{
			base.DuringBuff();
			this.buffTimer += Time.deltaTime;
			// scaleVector grows only x and z. With growSpeed 2 the tree reaches full width in half
			// a second, after which the jiggle is enabled once.
			if (this.treeMesh.transform.localScale.x < 1f)
			{
				this.treeMesh.transform.localScale += Time.deltaTime * this.growSpeed * this.scaleVector;
			}
			else if (!this.grown)
			{
				this.grown = true;
				this.treeJiggle.enabled = true;
			}
			// Per second at the default rate of 20: health +5, sickness -20, energy +20.
			this.toBuff.ChangeHealth(this.energyRechargeRate * Time.deltaTime * 0.25f, this.toBuff.phoView.ViewID);
			this.toBuff.ChangeSickness(-this.energyRechargeRate * Time.deltaTime);
			this.toBuff.ChangeEnergy(this.energyRechargeRate * Time.deltaTime);
			if (this.buffTimer > this.minBuffDuration)
			{
				_ = this.toBuff.controls.GetMoveDir().magnitude;
			}
		}

		protected override void RemoveBuff()
		{
			base.RemoveBuff();
			this.treeParticles.Play();
			// The particles are detached before the mesh is deactivated, so the shedding effect is
			// not switched off along with it.
			this.treeParticles.transform.parent = HierarchyManager.Effects;
			this.treeMesh.SetActive(false);
			this.treeJiggle.enabled = false;
			// The mesh stays parented to the buff's own object, ready for the next application.
			this.treeMesh.transform.parent = base.transform;
			this.toBuff.animController.SetTrigger(this.cancelTrigger);
			SoundManager.PlaySound(this.treeDaddyShed, this.toBuff.gameObject);
		}

		[SerializeField]
		private float energyRechargeRate = 20f;

		private string treeDaddyGrow = "Tree_Daddy_Grow";

		private string treeDaddyShed = "Tree_Daddy_Leaves_Off";

		[SerializeField]
		private float growSpeed = 2f;

		[SerializeField]
		private GameObject treeMeshPrefab;

		private string treeFormTrigger = "TreeForm";

		private string cancelTrigger = "Cancel";

		private GameObject treeMesh;

		private FJiggling_Active treeJiggle;

		private ParticleSystem treeParticles;

		private bool grown;

		private float buffTimer;

		[SerializeField]
		private float minBuffDuration = 0.5f;

		private Vector3 scaleVector = new Vector3(1f, 0f, 1f);
	}
}
