/*
 * Component that declares no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class ChatGUI : MonoBehaviour
    {
    }
}
