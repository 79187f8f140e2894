/*
 * When a collider enters this trigger, an airborne item last handled by someone other than the
 * assigned Daddy is sent to that item's InteractButtonDown with the Daddy as the character, so
 * SetDaddy must run before any trigger fires.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DaddySensesTrigger : MonoBehaviour
    {
        private Daddy myDaddy;

        public void SetDaddy(Daddy myDaddy)
        {
            this.myDaddy = myDaddy;
        }

        private void OnTriggerEnter(Collider other)
        {
            Item itemEntered = other.GetComponentInParent<Item>();
            if (itemEntered != null)
            {
                if (itemEntered.GetItemState() == Item.ItemState.InAir)
                {
                    if (itemEntered.GetLastCharacter() != myDaddy)
                    {
                        itemEntered.InteractButtonDown(myDaddy, false);
                    }
                }
            }
        }
    }
}
