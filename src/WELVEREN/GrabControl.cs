/*
 * Declares a serializable class with no members, so it holds no data or behaviour.
 */
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class GrabControl
    {
    }
}
