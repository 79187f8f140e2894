using UnityEngine;
using UnityEngine.UI;
using WELVEREN.Networking;
using Rewired;
using WELVEREN.PartySystem;

namespace WELVEREN
{
    /// <summary>
    /// Has no members; attaching it does nothing.
    /// </summary>
    public class ControllerButtonUI : MonoBehaviour
    {
    }
}
