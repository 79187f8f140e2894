/*
 * Base for a held item's HUD widget: it shows the main object only while the item is the owner's
 * current inventory item and the owner is not in a vehicle that disallows item use. state records
 * whether main was last shown or hidden; subclasses call base.Update and then draw only while
 * Active. If the item reports no character, the widget destroys itself.
 */
using UnityEngine;
using WELVEREN;
using Homebrew;

namespace WELVEREN
{
    public class ItemUI : MonoBehaviour
    {
        public enum State { Active, Inactive }
        [Foldout("ItemUI (Debug)")] public State state;
        [Foldout("ItemUI (Debug)")]
        [SerializeField]
        protected Item item;

        [Foldout("ItemUI (Setup)")]
        public GameObject main;

        public virtual void SetItem(Item item)
        {
            this.item = item;
        }

        public bool IsActive
        {
            get { return main.gameObject.activeInHierarchy; }
        }

        protected virtual void Update()
        {
            // SetItem must have run first; when GetCharacter returns null the whole widget
            // GameObject is destroyed immediately and Update stops.
            if(item.GetCharacter() == null)
            {
                DestroyImmediate(gameObject);
                return;
            }

            if (state == State.Active)
            {
                // Hides only if main is currently active in the hierarchy; if it is already
                // inactive, state stays Active.
                if (item.GetCharacter().inventory.curItem != item || (item.GetCharacter().myVehicle && !item.GetCharacter().myVehicle.allowItemUse))
                {
                    if (main.gameObject.activeInHierarchy)
                    {
                        main.gameObject.SetActive(false);
                        state = State.Inactive;
                        return;
                    }
                }
            }
            else if (state == State.Inactive)
            {
                if (item.GetCharacter().inventory.curItem == item)
                {
                    // This branch is empty, so while in a vehicle that blocks items the widget
                    // stays hidden even though this is the current item.
                    if (item.GetCharacter().myVehicle && !item.GetCharacter().myVehicle.allowItemUse)
                    {

                    }
                    else
                    {
                        if (!main.gameObject.activeInHierarchy)
                        {
                            main.gameObject.SetActive(true);
                            state = State.Active;
                        }
                    }
                }
            }
        }
    }
}
