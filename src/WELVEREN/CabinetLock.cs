/*
 * Declares an Item subclass that adds no members of its own.
 */
using UnityEngine;

namespace WELVEREN
{
    public class CabinetLock : Item
    {
    }
}
