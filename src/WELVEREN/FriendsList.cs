/*
 * A MonoBehaviour whose enable and disable hooks take no action.
 */
using UnityEngine;

namespace WELVEREN
{
    public class FriendsList : MonoBehaviour
    {
        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }
    }
}
