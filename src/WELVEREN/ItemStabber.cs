/*
 * While its item is being used or in the air, but not while being thrown, calls Stabbed with the
 * item on any Stabbable found above a collider carrying the object tag.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ItemStabber : MonoBehaviour
    {
        public Item myItem;
        public Buff toApply;
        public float stabTime = 10f;

        void Reset()
        {
            myItem = GetComponent<Item>();
        }

        void OnTriggerEnter(Collider other)
        {
            if (myItem.GetItemState() == Item.ItemState.BeingUsed || myItem.GetItemState() == Item.ItemState.InAir)
            {
                if (other.CompareTag(StaticStrings.OBJECTTAG))
                {
                    Stabbable stabbable = other.GetComponentInParent<Stabbable>();
                    if (stabbable != null)
                    {
                        stabbable.Stabbed(myItem);
                    }
                }
            }
        }
    }
}
