using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class ActivateAtMouse : MonoBehaviour
    {
        /// <summary>
        /// Inspector-set target object and buttons; no behaviour in this class.
        /// </summary>
        public GameObject toActivate;
        public Button[] buttons;
    }
}
