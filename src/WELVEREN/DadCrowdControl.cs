/*
 * A crowd-control component that adds nothing to the base behaviour.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DadCrowdControl : CrowdControl
    {
    }
}
