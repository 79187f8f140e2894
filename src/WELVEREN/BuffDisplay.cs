/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class BuffDisplay : MonoBehaviour
    {

    }
}
