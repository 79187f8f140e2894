/*
 * Door subclass adding no members, so it behaves as its base Door.
 */
using UnityEngine;
namespace WELVEREN.Items
{
    public class MicrowaveDoor : Door
    {
    }
}
