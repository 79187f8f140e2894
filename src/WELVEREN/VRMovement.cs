/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace WELVEREN
{
    public class VRMovement : MonoBehaviour
    {
    }
}
