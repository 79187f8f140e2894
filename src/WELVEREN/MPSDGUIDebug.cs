/*
 * Declares a MonoBehaviour that has no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MPSDGUIDebug : MonoBehaviour
    {
    }
}
