/*
 * Holds four character camera slots. Its enable hook takes no action.
 */
using UnityEngine;

namespace WELVEREN
{
    public class LocalSelectionScreen : MonoBehaviour
    {
        public GameObject[] characterCameras = new GameObject[4];

        private void OnEnable()
        {
        }
    }
}
