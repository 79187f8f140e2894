/*
 * On a character hit, sends the RPC named by rpcCall to all clients through the hit character's
 * PhotonView, passing that view's ID. The base Triggered then deactivates the trigger.
 */
using Photon.Pun;
using UnityEngine;
namespace WELVEREN
{
    public class RPCCharacterTrigger : HitTrigger
    {
        public string rpcCall;
        protected override void Triggered(CharacterCollider c, Collider other, Vector3 hitPoint)
        {
            if (c != null)
                c.GetCharacter().phoView.RPC(rpcCall, RpcTarget.All, c.GetCharacter().phoView.ViewID);
            base.Triggered(c, other, hitPoint);
        }
    }
}
