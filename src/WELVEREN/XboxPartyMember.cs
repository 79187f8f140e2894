using UnityEngine;
using Rewired;
using Photon.Pun;
using ExitGames.Client.Photon.StructWrapping;
namespace WELVEREN
{
    public class XboxPartyMember : PartyMember
    {

    }
}
