/*
 * An edible with no behaviour beyond what Edible itself provides.
 */
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class Rocks : Edible
    {
    }
}
