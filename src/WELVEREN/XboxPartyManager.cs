/*
 * Adds nothing to PartyManager, so the base behaviour applies unchanged.
 */
using UnityEngine;
using Rewired;
using Microsoft.Xbox;

namespace WELVEREN
{
    public class XboxPartyManager : PartyManager
    {
    }
}
