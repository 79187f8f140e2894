/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace WELVEREN
{
    public class RoomTrigger : MonoBehaviour
    {
        
    }
}
