/*
 * Button hook that asks the network manager to switch to local play.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Splitscreen_Button : MonoBehaviour
    {
        public void ConnectToSplitscreen()
        {
            NetworkManager.instance.ConnectToLocalPlay();
        }
    }
}
