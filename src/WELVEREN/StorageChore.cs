/*
 * Completes when every listed item sits in one of the storage boxes. Picking up a listed item
 * starts the chore, and the boxes' enter and exit events keep currentlyStored in step.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using static WELVEREN.Character;

namespace WELVEREN
{
    public class StorageChore : Chore
    {
        public List<Item> toStore;
        public List<ItemZone> storageBoxes;
        [SerializeField] List<Item> currentlyStored;

        protected override void Awake()
        {
            base.Awake();
            // Built here rather than serialized so each run starts with nothing stored.
            currentlyStored = new List<Item>();

            for (int i = 0; i < toStore.Count; i++)
            {
                toStore[i].onPickUp += StorageChore_onPickUp;
            }

            for (int i = 0; i < storageBoxes.Count; i++)
            {
                storageBoxes[i].onItemEntered += ItemEntered;
                storageBoxes[i].onItemExited += ItemExited;
            }
        }

        private void StorageChore_onPickUp(Item me)
        {
            BeginChore(me.GetCharacter());
        }

        public void ItemEntered(Item i)
        {
            if (toStore.Contains(i) && !currentlyStored.Contains(i))
            {
                // An item already counted as stored is not counted again.
                currentlyStored.Add(i);
                // Example: with three items to store, the third distinct entry completes; only the
                // owner sends it, crediting whoever last held that item.
                if (currentlyStored.Count == toStore.Count)
                {
                    if (phoView.IsMine)
                    {
                        phoView.RPC("CompleteChore", RpcTarget.All, i.GetLastCharacter().phoView.ViewID);
                    }
                }
            } 
        }

        public void ItemExited(Item i)
        {
            // The box being left still holds the item here; another box holding it keeps it stored.
            if (currentlyStored.Contains(i) && storageBoxes.FindAll(b => b.Contains(i)).Count < 2)
            {
                // An item leaving its only box gives a count of 1 and is no longer stored; one
                // held by boxes A and B gives 2 when leaving A and stays stored.
                currentlyStored.Remove(i);
            } 
        }
    }
}
