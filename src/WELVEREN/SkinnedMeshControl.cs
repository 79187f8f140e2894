/*
 * Adds a public array of skinned renderers to MeshControl and switches them along with the base
 * class's renderers. Set fills the array only while it is empty.
 */
using Homebrew;
using UnityEngine;
namespace WELVEREN
{
    [System.Serializable]
    public class SkinnedMeshControl : MeshControl
    {
        public SkinnedMeshRenderer[] skinnedMeshes;

        /// <summary>
        /// The incoming array is used only when it is non-null and the current one has length 0.
        /// The current array must already exist.
        /// </summary>
        public void Set(SkinnedMeshRenderer[] skinnedMeshes)
        {
            if (skinnedMeshes != null && this.skinnedMeshes.Length == 0)
            {
                this.skinnedMeshes = skinnedMeshes;
            }
        }
        public override void DeactivateMeshes()
        {
            base.DeactivateMeshes();
            // Runs after the base call, even when the base returns early because the meshes were
            // already off.
            if (skinnedMeshes != null)
            {
                for (int i = 0; i < skinnedMeshes.Length; i++)
                {
                    skinnedMeshes[i].enabled = false;
                }
            }
        }
        public override void ActivateMeshes()
        {
            base.ActivateMeshes();
            if (skinnedMeshes != null)
            {
                for (int i = 0; i < skinnedMeshes.Length; i++)
                {
                    skinnedMeshes[i].enabled = true;
                }
            }
        }
    }
}
