/*
 * Declares an empty component with no fields, state or behaviour of its own.
 */
using UnityEngine;
namespace WELVEREN
{
    public class InputManager : MonoBehaviour
    {
    }
}
