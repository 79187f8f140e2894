using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class LaunchZone : EffectZone
    {
        [FoldoutAttribute("Properties", false)] [SerializeField] float launchForce = 15;

        private void FixedUpdate()
        {
            for (int i = 0; i < inTheZone.Count; i++)
            {
                // Each physics step adds launchForce as acceleration. Example: 15
                // units/s² upward, independent of the step size.
                inTheZone[i].Rigidbody.AddForce(Vector3.up * launchForce, ForceMode.Acceleration);
            }
        }
    }
}
