/*
 * Each physics step while the base is powered and holds a cup, finds items inside this object's
 * box and asks the cup over the network to blend them. The box matches the transform's world
 * scale, and the shared buffer caps the hits at 10 per step. Only locally owned, destroyable items
 * count; the blender's own base, cup and plug, characters and disabled items are excluded, so each
 * item is reported by its owner.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN {
    public class BlenderZone : MonoBehaviour {
        [SerializeField] BlenderBase myBase;

        [Foldout("Debug"), SerializeField] private Collider[] collidersHit = new Collider[10];
        [SerializeField] private LayerMask toCast;

        private void FixedUpdate() {
            if (myBase.IsPoweredOn() && myBase.AttachedCup) {
                // Half extents are half the lossy scale, so the box covers a unit cube scaled by
                // the object; hits beyond the 10-slot buffer are dropped.
                int count = Physics.OverlapBoxNonAlloc(transform.position, transform.lossyScale * 0.5f, collidersHit, transform.rotation, toCast);
                for (int i = 0; i < count; i++) {
                    
                    Item item = collidersHit[i].GetComponentInParent<Item>();
                    if (item != null 
                        && item != myBase 
                        && item != myBase.AttachedCup 
                        && item as Character == null 
                        && item.phoView.IsMine 
                        && item != myBase.myPlug 
                        && item.GetItemState() != Item.ItemState.DISABLED 
                        && item.CanBeDestroyed) 
                    {
                        // The rate of 2 is passed to the cup's Blend RPC for items, whereas riders
                        // are sent a rate derived from the death clip length.
                        myBase.AttachedCup.phoView.RPC("Blend", RpcTarget.All, item.phoView.ViewID, 2f);
                    }
                }
            }
        }
    }
}
