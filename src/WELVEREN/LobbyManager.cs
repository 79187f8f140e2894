/*
 * Declares an empty MonoBehaviour that uses none of the imported Photon, Rewired or UI namespaces.
 */
using Photon.Pun;
using Photon.Realtime;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired.UI.ControlMapper;

namespace WELVEREN
{
    public class LobbyManager : MonoBehaviour
    {
    }
}
