/*
 * Empty abstract MonoBehaviour base that declares no members of its own.
 */
using UnityEngine;

namespace WELVEREN
{
    public abstract class WinCondition : MonoBehaviour
    {
    }
}
