/*
 * Adds nothing to PartyMember, so the base behaviour applies unchanged.
 */
using UnityEngine;
using Rewired;
using Photon.Pun;
namespace WELVEREN
{
    public class XboxPartyMember : PartyMember
    {

    }
}
