/*
 * Holds static chat settings shared by all users of the class: chat and sending start enabled, and
 * the selected user index starts at 0.
 */
using UnityEngine;
using UnityAOT;
using GameChat2;

namespace WELVEREN
{
    internal class GameChat2Data
    {

        public static bool ChatEnabled = true;
        public static int SelectedUser = 0;

        public static bool SendChatData = true;
    }
}
