/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;

namespace WELVEREN
{
    public class LocalButtonOnly : MonoBehaviour
    {
        
    }
}
