/*
 * Declares an empty MonoBehaviour with no fields, methods or behaviour.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class HideItem : MonoBehaviour
    {

    }
}
