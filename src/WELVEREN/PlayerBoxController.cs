/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PlayerBoxController : MonoBehaviour
    {
        
    }
}
