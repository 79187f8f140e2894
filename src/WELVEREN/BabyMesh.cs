/*
 * Holds the renderers, animator and attachment points for one character mesh, and swaps its
 * materials, colors and hat on request. Awake snapshots each renderer's material array before
 * anything else can change it. SetOverrideMaterial later replaces every slot, and
 * ReturnToOriginalMaterials puts the snapshot back by matching list positions to the meshes array.
 * The pentababy and mouth offsets are only stored here and exposed through read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
	/// <summary>
	/// Stores all the references for a specific character mesh. The mesh and the animator can be separated for optimizability
	/// </summary>
	[HelpURL("https://docs.example/character-mesh-guide")]
	public class BabyMesh : MonoBehaviour
	{
		[Foldout("Core Properties", true)]
		[Header("Core Properties")]
		public Animator anim;
		/// <summary>
		/// Switched on and off together with the mesh renderers in SetActive.
		/// </summary>
		public AnimatorController animController;
		public SkinnedMeshRenderer[] meshes;
		public SkinnedMeshRenderer eyeMesh;
		[Tooltip("These meshes get deactivated in first person")]
		public SkinnedMeshRenderer[] headMeshes;
		[Tooltip("These meshes change color based on sickness, temperature, etc")]
		public SkinnedMeshRenderer[] skinMeshes;
		/// <summary>
		/// When zero or higher, it picks the slot in eyeMesh's material array that SetEyeMaterial
		/// replaces; with -1 the whole material is swapped instead.
		/// </summary>
		[SerializeField]
		[Tooltip("Leave this as negative one if the mesh has one material")]
		private int eyeMaterialIndex = -1;

		public Transform hatHolder;
		public Transform glassesHolder;
		/// <summary>
		/// The hat made visible by the last successful SetHat call, so the next call can hide it
		/// first.
		/// </summary>
		private GameObject shownHat;

		/// <summary>
		/// Set by SetOverrideMaterial and cleared by ReturnToOriginalMaterials and Awake; this
		/// class only stores the flag and does not check it in SetSkinColor.
		/// </summary>
		[SerializeField]
		private bool shouldPreventColorChanges = false;

		/// <summary>
		/// One entry per renderer in meshes, in the same order, filled once in Awake;
		/// ReturnToOriginalMaterials relies on that index pairing.
		/// </summary>
		[SerializeField]
		private List<Material[]> cachedMaterials = new List<Material[]>();

		public Transform cameraPosTarget;
		public Transform fpsCameraPos;
		public Transform fpsCameraPos2;
		public Transform mouthIkTarget;

		[Foldout("Pentababy Offsets", true)]
		[Header("Pentababy Offsets")]
		[Help("The pentababy spawns characters in a unique way that allows for each skin to use the pentababy, but requires offsets to be set on a per-character basis. You can edit these values in realtime as the Pentababy, then copy them to the prefab here", HelpAttribute.HelpMessageType.Info)]
		[SerializeField] private Vector3 pentaBaby_RotOffset;
		[SerializeField] private Vector3 pentaBaby_PosOffset;
		[SerializeField]
		[Help("The base mesh, or first in the chain of babies, uses a different offset", HelpAttribute.HelpMessageType.Info)]
		private Vector3 pentaBaby_Base_RotOffset;
		[SerializeField]
		private Vector3 pentaBaby_Base_PosOffset;
		[SerializeField]
		private Vector3 mouthRotOffset;

		/// <summary>
		/// Shader property name that SetSkinColor writes on each skin material.
		/// </summary>
		string colorString = "_Color";

		public bool ShouldPreventColorChanges { get => shouldPreventColorChanges; set => shouldPreventColorChanges = value; }
		public Vector3 PentaBaby_RotOffset => pentaBaby_RotOffset;
		public Vector3 PentaBaby_PosOffset => pentaBaby_PosOffset;
		public Vector3 PentaBaby_Base_RotOffset => pentaBaby_Base_RotOffset;
		public Vector3 PentaBaby_Base_PosOffset => pentaBaby_Base_PosOffset;
		public Vector3 MouthRotOffset => mouthRotOffset;

        void Awake()
		{
			// Caching has to happen here, before any override call, or the originals are lost.
			CacheMaterials();

			shouldPreventColorChanges = false;
		}

		/// <summary>
		/// Toggles every mesh GameObject and the animation controller together; the Animator itself
		/// is enabled whichever value is passed.
		/// </summary>
		public virtual void SetActive(bool active, Character character, IKController iKController)
		{
			for (int i = 0; i < meshes.Length; i++)
			{
				meshes[i].gameObject.SetActive(active);
			}
			animController.enabled = active;

			// Set all the values of the IKController
			if (character)
			{
				// With a character, its body parts are pointed at this mesh's transform and the IK
				// controller is switched on; with no character the IK controller is left alone.
				character.bodyParts.Set(iKController, transform);
				iKController.enabled = true;
			}

			anim.enabled = true;
		}

		public virtual void SetHat(string hatName)
		{
			if (hatHolder == null)
			{
				return;
			}

			// Searches inactive children too and shows only the first renderer whose name matches;
			// the hat shown before is hidden, others are left as they are.
			if (shownHat)
			{
				shownHat.SetActive(false);
			}
			foreach (MeshRenderer child in hatHolder.GetComponentsInChildren<MeshRenderer>(true))
			{
				if (child.gameObject.name == hatName)
				{
					shownHat = child.gameObject;
					child.gameObject.SetActive(true);
					return;
				}
			}
		}

		/// <summary>
		/// Empty hook that subclasses can override; it does nothing here.
		/// </summary>
		public virtual void UpdatedHat(string hatName)
		{
		}

		public void SetEyeMaterial(Material newEyeMat)
		{
			if (eyeMesh)
			{
				// Most meshes have the eyes in one material, but just in case a mesh arrangement uses multiple materials, it uses the stored material index to replace
				if (eyeMaterialIndex > -1)
				{
					// Renderer.materials hands back a copy of the array, so the changed array must
					// be assigned back for the swap to take effect.
					Material[] mats = eyeMesh.materials;
					mats[eyeMaterialIndex] = newEyeMat;
					eyeMesh.materials = mats;
				}
				else
				{
					eyeMesh.material = newEyeMat;
				}
			}
		}

		/// <summary>
		/// This base version ignores gradientValue and only tints the skinMeshes; subclasses use
		/// it.
		/// </summary>
		public virtual void SetSkinColor(Color color, float gradientValue = -1)
		{
			for (int i = 0; i < skinMeshes.Length; i++)
			{
				skinMeshes[i].material.SetColor(colorString, color);
			}
		}

		public void SetOverrideMaterial(Material overrideMaterial, bool preventColorChanges = false)
		{
			// Keeps each renderer's slot count and fills every slot with the same override. A
			// renderer with three materials gets an array of three references to overrideMaterial,
			// so no submesh keeps its old look.
			for (int i = 0; i < meshes.Length; i++)
			{
				Material[] newMats = new Material[meshes[i].materials.Length];

				for (int j = 0; j < newMats.Length; j++)
				{
					newMats[j] = overrideMaterial;
				}

				meshes[i].materials = newMats;
			}

			shouldPreventColorChanges = preventColorChanges;
		}

		public void ReturnToOriginalMaterials()
		{
			// Renderers whose cached array is empty are skipped and keep whatever materials they
			// have now.
			for (int i = 0; i < meshes.Length; i++)
			{
				if (cachedMaterials[i].Length > 0)
				{
					meshes[i].materials = cachedMaterials[i];
				}
			}

			shouldPreventColorChanges = false;
		}

		void CacheMaterials()
		{
			for (int i = 0; i < meshes.Length; i++)
			{
				cachedMaterials.Add(meshes[i].materials);
			}
		}
	}
}
