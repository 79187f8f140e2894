/*
 * A vehicle type that adds nothing to its Vehicle base class.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Clock : Vehicle
    {

    }
}
