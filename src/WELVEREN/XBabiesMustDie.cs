using UnityEngine;

namespace WELVEREN {
    /// <summary>
    /// Empty MonoBehaviour component with no fields, methods or behavior of its own.
    /// </summary>
    public class XBabiesMustDie : MonoBehaviour {
    }
}
