/*
 * The Seedling baby mesh. It shows its leaf hat only when no other hat is worn: an empty hat name
 * counts as no hat, and any other name hides the leaves.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    public class Seedling : BabyMesh
    {
        [SerializeField]
        private SkinnedMeshRenderer leafHat;

        public override void UpdatedHat(string hatName)
        {
            Debug.Log("Name: " + hatName);
            var hasHat = !hatName.Equals("");
            LeafControl(hasHat);
        }

        private void LeafControl(bool hasHat)
        {
            // With no leafHat assigned, hat changes have no visible effect.
            if (!leafHat) return;
            if (hasHat)
            {
                leafHat.enabled = false;
            }
            else
            {
                leafHat.enabled = true;
            }
        }
    }
}
