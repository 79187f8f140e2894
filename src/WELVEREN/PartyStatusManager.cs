/*
 * Declares an empty serializable class with no fields or methods.
 */
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class PartyStatusManager
    {

    }
}
