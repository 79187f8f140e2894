/*
 * Declares a Vehicle subclass named Oven that adds no members.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Oven : Vehicle
    {

    }
}
