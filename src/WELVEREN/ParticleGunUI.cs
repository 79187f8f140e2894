/*
 * Shows a particle gun item's HUD widget; while active, it sets a cloned material's fill to the
 * gun's remaining lifetime as a fraction of its initial lifetime. SetItem must receive a
 * ParticleGun, or the cast throws InvalidCastException.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class ParticleGunUI : ItemUI
    {
        public Image ketchupImage;
        Material ketchupMaterial;

        ParticleGun ketchup;
        const string fullness = "_Fullness";

        void Awake()
        {
            ketchupMaterial = Instantiate(ketchupImage.material);
            ketchupImage.material = ketchupMaterial;
        }

        public override void SetItem(Item item)
        {
            base.SetItem(item);
            ketchup = (ParticleGun)item;
        }

        protected override void Update()
        {
            base.Update();
            if (state == State.Active)
            {
                // e.g., lifeTime 3 of an initial 6 gives fullness 0.5.
                ketchupMaterial.SetFloat(fullness, ketchup.lifeTime / ketchup.GetInitialLifetime());
            }
        }

    }
}
