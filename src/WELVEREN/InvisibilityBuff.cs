/*
 * Makes the character nearly invisible by giving its baby mesh the serialized override material
 * and lowering the skin colour alpha to 0.01. Removal restores the original materials and full
 * alpha.
 */
using UnityEngine;

namespace WELVEREN
{
    public class InvisibilityBuff : Buff
    {

        [SerializeField]
        private Material invisibleMaterial;
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            toBuff.modelSwapper.GetBabyMesh().SetOverrideMaterial(invisibleMaterial);
            toBuff.skinControl.SetTargetColorAlpha(0.01f);
        }

        protected override void RemoveBuff()
        {
            base.RemoveBuff();
            toBuff.modelSwapper.GetBabyMesh().ReturnToOriginalMaterials();
            toBuff.skinControl.SetTargetColorAlpha(1f);
        }
    }
}
