using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    /// <summary>
    /// Watch component; it holds no state of its own.
    /// </summary>
    public class DaddyWatch : MonoBehaviour
    {
    }
}
