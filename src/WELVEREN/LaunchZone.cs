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
                // Each physics step adds launchForce × fixedDeltaTime as acceleration. Example: 15
                // × 0.02 = 0.3 at a 0.02 s step.
                inTheZone[i].Rigidbody.AddForce(Vector3.up * launchForce * Time.fixedDeltaTime, ForceMode.Acceleration);
            }
        }
    }
}
