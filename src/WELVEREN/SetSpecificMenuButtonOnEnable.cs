using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Use this class to set the current opened menu's button active based on the specified button's index
    /// </summary>
    public class SetSpecificMenuButtonOnEnable : MonoBehaviour
    {
    }
}
