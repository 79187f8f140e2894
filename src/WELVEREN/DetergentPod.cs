/*
 * A detergent pod is edible, and when broken it hides its meshes, plays a splat sound and an
 * explosion effect, and then disables itself.
 */
using Photon.Pun;
using UnityEngine;


namespace WELVEREN
{
    public class DetergentPod : Edible
    {
        //The ParticleSystem that plays when we Explode
         [Homebrew.FoldoutAttribute("Detergent Properties", false)]
        public ParticleSystem detergentExplosion;

        public string splatSound = "Detergent_Pod_Splat";

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            meshControl.DeactivateMeshes();
            PlaySound(splatSound, true, this.gameObject);
            // Moves the particles out from under the item so they are not part of the pod when it
            // is disabled on the next line.
            detergentExplosion.transform.parent = HierarchyManager.Effects;
            detergentExplosion.Play();
            SetDisabled();
        }

    }
}
