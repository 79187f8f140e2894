/*
 * Works with a PoolSkimmer to scoop up characters and held or airborne items that enter, routing
 * each scoop through an RPC on the skimmer's photon view so that every client runs ScoopCharacter
 * or ScoopItem. Scooped items are parented under skimmedStuff, made undetectable and have their
 * colliders deactivated; scooped characters are made undetectable and pinned to the zone position
 * each frame. Update drops items from the skimmer list once their state moves away from
 * Undetectable, and OnDisable re-parents items to the room and makes everything detectable again.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class SkimZone : EffectZone
    {
        [FoldoutAttribute("Skimmer Debug", false)] [SerializeField] List<Item> itemsInSkimmer = new List<Item>();
        [SerializeField] List<Character> skimmedCharacters = new List<Character>();

        [FoldoutAttribute("Setup", false)] [SerializeField] PoolSkimmer mySkimmer;
        [FoldoutAttribute("Setup", false)] [SerializeField] Transform skimmedStuff;

        protected override void OnCharacterEntered(Character entered)
        {
            base.OnCharacterEntered(entered);

            // Only the client owning the character sends the scoop RPC, and only if it isn't
            // already scooped.
            if (skimmedCharacters.Contains(entered) == false && entered.phoView.IsMine)
            {
                mySkimmer.phoView.RPC("ScoopCharacter", RpcTarget.All, entered.phoView.ViewID);
            }
        }

        protected override void OnItemEntered(Item entered)
        {
            base.OnItemEntered(entered);

            Item item = entered;

            // Item scoops are sent by the skimmer's owner, unlike character scoops, which are sent
            // by the character's owner.
            if (mySkimmer.phoView.IsMine && item && !itemsInSkimmer.Contains(item))
            {
                if (item.GetItemState() == Item.ItemState.Held || item.GetItemState() == Item.ItemState.InAir)
                {//Only picks up something when the player is currently holding it
                    // The skimmer is itself an item, so this stops it scooping itself.
                    if (item != mySkimmer)
                    {
                        item.RequestPhotonView();
                        // Re-parenting before the RPC makes localPosition relative to
                        // skimmedStuff, so every client places the item at the same offset.
                        item.transform.parent = skimmedStuff;
                        mySkimmer.phoView.RPC("ScoopItem", RpcTarget.All, item.phoView.ViewID, item.transform.localPosition);
                    }
                }
            }
        }

        protected override void OnVehicleEntered(Vehicle entered)
        {
            base.OnVehicleEntered(entered);
            Vehicle veh = entered;

            if (veh != null)
            {
                // A vehicle entering scoops its driver through the same RPC path as a character.
                Character c = veh.GetCharacter();

                if (skimmedCharacters.Contains(c) == false && c.phoView.IsMine)
                {
                    mySkimmer.phoView.RPC("ScoopCharacter", RpcTarget.All, c.phoView.ViewID);
                }
            }
        }

        protected override void Update()
        {
            base.Update();
            for (int i = 0; i < itemsInSkimmer.Count; i++)
            {
                // An item whose state was changed by something else leaves the skimmer list; the
                // rest are kept undetectable and under skimmedStuff.
                if (itemsInSkimmer[i].GetItemState() != Item.ItemState.Undetectable)
                {
                    itemsInSkimmer.RemoveAt(i);
                    i--;
                }
                else
                {
                    itemsInSkimmer[i].SetStateUndetectable();
                    itemsInSkimmer[i].transform.parent = skimmedStuff;
                }
            }

            for (int i = 0; i < skimmedCharacters.Count; i++)
            {
                // Characters are read through the item state API; only those still undetectable
                // are pinned to the zone.
                if (skimmedCharacters[i].GetItemState() == Item.ItemState.Undetectable)
                {
                    skimmedCharacters[i].transform.position = transform.position;
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            for (int i = 0; i < itemsInSkimmer.Count; i++)
            {
                itemsInSkimmer[i].SetRoomAsParent();
                itemsInSkimmer[i].SetStateDetectable();
            }

            for (int i = 0; i < skimmedCharacters.Count; i++)
            {
                // Only characters still undetectable are restored, leaving any that something else
                // already released.
                if (skimmedCharacters[i].GetItemState() == Item.ItemState.Undetectable)
                {
                    skimmedCharacters[i].SetStateDetectable();
                }
            }

            skimmedCharacters.Clear();
            itemsInSkimmer.Clear();
        }

        public void ScoopCharacter(Character toScoop)
        {
            if (!skimmedCharacters.Contains(toScoop))
            {
                skimmedCharacters.Add(toScoop);
                toScoop.SetStateUndetectable();
            }
        }

        /// <summary>
        /// Run on each client by the skimmer's ScoopItem RPC; the position is local to
        /// skimmedStuff.
        /// </summary>
        public void ScoopItem(Item i, Vector3 localPosition)
        {
            itemsInSkimmer.Add(i);
            i.SetStateUndetectable();
            i.transform.parent = skimmedStuff;
            i.colliders.Deactivate();
            i.transform.localPosition = localPosition;
        }
    }
}
