/*
 * Drives two shader-filled bars and a particle effect from a Bulldog every frame. Awake clones
 * each Image's material so that writing the fill property changes only this image. Update then
 * writes stomach fill (scaled by 0.01, so 75 becomes 0.75) and energy into the same shader
 * property. It starts or stops the particles when the blasting state changes. SetBulldog must be
 * called before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class BulldogUI : MonoBehaviour
    {
        [SerializeField, Homebrew.Foldout("Setup", true)] Image stomach;
        [SerializeField] Image energy;
        [SerializeField] ParticleSystem specialParticleSystem;

        Bulldog myBulldog;
        Material stomachFillMat;
        Material energyFillMat;

        /// <summary>
        /// Remembers the last blasting state seen, so Play and Stop run only when that state
        /// changes.
        /// </summary>
        bool specialActive = false;

        const string fullness = "_GrowUp";

        void Awake()
        {
            stomachFillMat = Instantiate(stomach.material);
            stomach.material = stomachFillMat;

            energyFillMat = Instantiate(energy.material);
            energy.material = energyFillMat;
        }

        void Update()
        {
            stomachFillMat.SetFloat(fullness, myBulldog.GetStomachFill() * .01f);

            energyFillMat.SetFloat(fullness, myBulldog.GetEnergy());

            if (myBulldog.GetBlastingAway() && !specialActive)
            {
                specialActive = true;
                specialParticleSystem.Play();
                return;
            }
            if (!myBulldog.GetBlastingAway() && specialActive)
            {
                specialActive = false;
                specialParticleSystem.Stop();
            }
        }

        public void SetBulldog(Bulldog bulldog)
        {
            myBulldog = bulldog;
        }
    }
}
