/*
 * Declares an abstract component base with no members of its own.
 */
using Homebrew;
using Photon.Pun;
using Photon.Realtime;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;

namespace WELVEREN
{
    public abstract class Rules : MonoBehaviour
    {
    }
}
