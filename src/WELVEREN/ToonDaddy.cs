/*
 * A skin that, once applied, spawns the outletData item into the character's inventory, only on
 * the client that owns it.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ToonDaddy : SkinScript
    {
        public Item_Resources_Data outletData;

        protected override void Apply()
        {
            base.Apply();
            if (!myCharacter.phoView.IsMine) return;
            myCharacter.SpawnItemIntoInventory(outletData);
        }
    }
}
