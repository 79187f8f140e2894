/*
 * Keeps a list of items whose object-tagged colliders are inside its trigger, resolving each
 * collider to an Item through GetComponentInParent, and reports entries and exits through two
 * delegate fields. GetAvailableItem returns the first listed item that is detectable with a null
 * character. SetDetectionCollidersEnabled switches this zone's collider and every listed item's
 * detection colliders together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class ItemZone : MonoBehaviour
    {
        public List<Item> inTheZone;

        public bool childToHolder;

        public delegate void OnItemEntered(Item entered);

        /// <summary>
        /// Assigned in Awake; SetDetectionCollidersEnabled relies on it, so Awake must have run
        /// first.
        /// </summary>
        protected Collider myCollider;

        public OnItemEntered onItemEntered;
        public OnItemEntered onItemExited;

        protected virtual void Awake()
        {
            inTheZone = new List<Item>();
            myCollider = GetComponent<Collider>();
        }

        protected virtual void Start()
        {
        }


        protected virtual bool ZoneEmpty()
        {
            return (inTheZone.Count == 0);
        }

        /// <summary>
        /// The Contains check lists an item with several colliders only once; its first collider to
        /// enter adds it.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider other)
        {
            if (other.tag == StaticStrings.OBJECTTAG)
            {
                Item item = other.GetComponentInParent<Item>();
                if (item != null && !inTheZone.Contains(item))
                {
                    // The delegate runs before the item is added, so listeners see the list
                    // without it; on exit the item is still listed during the callback.
                    ItemEntered(item);

                    inTheZone.Add(item);
                }
            }
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            if (other.tag == StaticStrings.OBJECTTAG)
            {
                Item item = other.GetComponentInParent<Item>();
                if (item != null && inTheZone.Contains(item))
                {
                    ItemExited(item);

                    inTheZone.Remove(item);
                }
            }
        }

        protected virtual void ItemEntered(Item entered)
        {
            if(onItemEntered != null)
            {
                onItemEntered(entered);
            }
        }

        protected virtual void ItemExited(Item exited)
        {
            if(onItemExited != null)
            {
                onItemExited(exited);
            }
        }


        /// <summary>
        /// Clears without calling onItemExited for the items still listed.
        /// </summary>
        protected virtual void OnDisable()
        {
            inTheZone.Clear();
        }

        public Item GetAvailableItem()
        {
            // Items are checked in the order they entered, so the earliest detectable one wins.
            for (int i = 0; i < inTheZone.Count; i++)
            {
                if (inTheZone[i].IsDetectableByCharacter(null))
                {
                    //something that be grabbed
                    return inTheZone[i];
                }
            }

            return null;
        }

        public bool Contains(Item item)
        {
            return inTheZone.Contains(item);
        }

        public void SetDetectionCollidersEnabled(bool enabled)
        {
            myCollider.enabled = enabled;

            for (int i = 0; i < inTheZone.Count; i++)
            {
                inTheZone[i].SetDetectionCollidersActive(enabled);
            }
        }
    }
}
