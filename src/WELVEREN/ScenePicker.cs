/*
 * Component that declares no members of its own.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ScenePicker : MonoBehaviour
    {
    }
}
