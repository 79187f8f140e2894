/*
 * Derives from Photon's MonoBehaviourPunCallbacks and adds no members of its own.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Menu : Photon.Pun.MonoBehaviourPunCallbacks
    {
    }
}
