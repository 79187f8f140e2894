/*
 * Component that exposes a screen id in the inspector; Start does no work.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PressKeyToContinue : MonoBehaviour
    {
        public int screenId;

        void Start()
        {

        }
    }
}
