/*
 * Holds an array of camera paths set in the inspector; Start does no work.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SetCameraPaths : MonoBehaviour
    {
        public WELVEREN_CameraPath[] cameraPaths;

        void Start()
        {
        }
    }
}
