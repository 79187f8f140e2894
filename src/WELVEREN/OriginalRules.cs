/*
 * Declares an empty subclass of Rules that adds nothing to what it inherits.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class OriginalRules : Rules
    {
    }
}
