/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class FlySpawnPosition : MonoBehaviour
    {
    }
}
