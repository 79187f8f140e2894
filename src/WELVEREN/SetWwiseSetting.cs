/*
 * Component that declares no members of its own.
 */
using UnityEngine;
using AK.Wwise;

namespace WELVEREN
{
    public class SetWwiseSetting : MonoBehaviour
    {

    }
}
