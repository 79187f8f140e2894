/*
 * Declares an empty MonoBehaviour with no fields, methods or behaviour.
 */
using UnityEngine;

namespace WELVEREN
{
    public class HandTarget : MonoBehaviour
    {

    }
}
