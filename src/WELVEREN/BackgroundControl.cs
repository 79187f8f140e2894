/*
 * Forwards crying start and stop requests to the shared BackgroundAnimatorController instance.
 * Reversed path playback only logs a message, and the other methods take no action.
 */
using UnityEngine;

namespace WELVEREN
{
    public class BackgroundControl : MonoBehaviour
    {
        public void PlayPath(int id)
        {
        }

        public void PlayPathReversed(int id)
        {
            Debug.Log("Path Reveresd");
        }

        public void SetMenuArea()
        {

        }

        public void SetPhoneActive(bool active)
        {

        }

        public void StartCrying()
        {
            BackgroundAnimatorController.instance.StartCrying();
        }

        public void StopCrying()
        {
            BackgroundAnimatorController.instance.StopCrying();
        }
    }
}
