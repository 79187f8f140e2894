/*
 * Empty MonoBehaviour; EndScreen_Team keeps and clones instances of it as player boxes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace WELVEREN
{
    public class EndScreen_Player : MonoBehaviour
    {
    }
}
