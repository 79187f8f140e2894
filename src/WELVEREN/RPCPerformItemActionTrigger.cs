/*
 * On a character hit, sends the RPC named by rpcCall to all clients through the hit character's
 * PhotonView. It passes the owning character's view ID and the item's view ID, then deactivates
 * the trigger through the base Triggered.
 */
using Photon.Pun;
using UnityEngine;
namespace WELVEREN
{
    public class RPCPerformItemActionTrigger : HitTrigger
    {
        public Item myItem;
        public string rpcCall = "PerformItemAction";
        protected override void Triggered(CharacterCollider c, Collider other, Vector3 hitPoint)
        {
            if (c != null)
                c.GetCharacter().phoView.RPC(rpcCall, RpcTarget.All, myCharacter.phoView.ViewID, myItem.phoView.ViewID);
            base.Triggered(c, other, hitPoint);
        }
    }
}
