/*
 * Only the client that owns the character spawns the plunger item into its inventory.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Mustache : SkinScript
    {
        public Item_Resources_Data plunger;
        protected override void Apply()
        {
            base.Apply();
            if (myCharacter.phoView.IsMine)
            {
                myCharacter.SpawnItemIntoInventory(plunger);
            }
        }
    }
}
