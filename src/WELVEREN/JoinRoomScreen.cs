/*
 * Menu subclass that declares no members beyond those of Menu.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace WELVEREN
{
    public class JoinRoomScreen : Menu
    {

    }    
}
