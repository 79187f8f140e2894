/*
 * Button hook that asks the network manager to join the Custom WELVEREN lobby.
 */
using UnityEngine;

namespace WELVEREN{
    public class CustomLobbies_Button : MonoBehaviour
    {
        public void ConnectToCustomLobbies()
        {
            NetworkManager.instance.ConnectToLobby(NetworkManager.WELVERENLobby.Custom);
        }
    }
}
