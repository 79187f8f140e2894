/*
 * Shows a mower's gasoline as a shader fill. Awake clones the image's material so only this image
 * changes, and Update writes Gasoline doubled into the fullness property; for example, 0.25 gas
 * gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class MowerUI : MonoBehaviour
    {
        [SerializeField, Homebrew.Foldout("Setup")] Image gasImage;
        [SerializeField, Homebrew.Foldout("Debug")] Mower linkedMower;

        Material gasMaterial;

        const string fullness = "_Fullness";

        void Awake()
        {
            gasMaterial = Instantiate(gasImage.material);
            gasImage.material = gasMaterial;
        }

        public void SetMower(Mower linkedMower)
        {
            this.linkedMower = linkedMower;
        }

        /// <summary>
        /// linkedMower must be set through SetMower or the inspector before the first Update.
        /// </summary>
        private void Update()
        {
            gasMaterial.SetFloat(fullness, linkedMower.Gasoline * 2);
        }
    }
}
