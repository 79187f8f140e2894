/*
 * A MonoBehaviour component type that declares no members of its own.
 */
using UnityEngine;

namespace WELVEREN
{

public class SubRoomTrigger : MonoBehaviour
{
}
}
