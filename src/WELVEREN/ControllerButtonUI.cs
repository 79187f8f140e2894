/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace WELVEREN
{
    public class ControllerButtonUI : MonoBehaviour
    {
    }
}
