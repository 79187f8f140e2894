using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Use this class to set the active type of the menu when the game object is enabled
    /// </summary>
    public class SetMenuOnEnable : MonoBehaviour
    {
    }
}
