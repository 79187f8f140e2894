using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// A component with no members of its own.
    /// </summary>
    public class SmartControlsManager : MonoBehaviour
    {

    }
}
