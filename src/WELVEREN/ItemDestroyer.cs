/*
 * While its item is being used, thrown or in the air, destroys any Destroyable found above a
 * collider it enters and credits the item's last character.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ItemDestroyer : MonoBehaviour
    {
        public Item myItem;

        /// <summary>
        /// Unity calls Reset when the component is added in the editor, which fills myItem from the
        /// same GameObject.
        /// </summary>
        void Reset ()
        {
            myItem = GetComponent<Item> ();
        }

        void OnTriggerEnter (Collider other)
        {
            if (myItem.GetItemState () == Item.ItemState.BeingUsed || myItem.GetItemState () == Item.ItemState.BeingThrown || myItem.GetItemState () == Item.ItemState.InAir)
            {
                if (other.CompareTag("Destroyable") || other.CompareTag(StaticStrings.OBJECTTAG))
                {
                    var destroyable = other.GetComponentInParent<Destroyable>();

                    if (destroyable != null)
                        destroyable.Destroy(myItem.GetLastCharacter());
                }
            }
        }
    }
}
