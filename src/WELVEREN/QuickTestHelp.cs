/*
 * A NetworkManager subclass that adds nothing of its own.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;

namespace WELVEREN
{
    public class QuickTestHelp : NetworkManager
    {
    }
}
