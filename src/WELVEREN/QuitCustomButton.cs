using UnityEngine;
using UnityEngine.UI;
using WELVEREN.Networking;

namespace WELVEREN
{
    /// <summary>
    /// Has no members; attaching it does nothing.
    /// </summary>
    public class QuitCustomButton : MonoBehaviour
    {
       
    }
}
