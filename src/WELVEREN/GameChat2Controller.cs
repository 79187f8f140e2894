/*
 * Declares an empty plain class in the WELVEREN namespace, with no fields or methods.
 */
using Multiplayer;
using UnityEngine;
using UnityAOT;

namespace WELVEREN
{
    public class GameChat2Controller {
    }
}
