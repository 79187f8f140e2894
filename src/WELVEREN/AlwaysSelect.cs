/*
 * Empty MonoBehaviour in WELVEREN that declares no fields or methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WELVEREN
{
    public class AlwaysSelect : MonoBehaviour
    {
    }
}
