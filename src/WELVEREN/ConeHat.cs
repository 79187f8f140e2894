/*
 * The client that owns the character spawns one random entry from the loaded cone hat item data
 * into its inventory.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class ConeHat : SkinScript
    {
        protected override void Apply()
        {
            base.Apply();
            if (myCharacter.phoView.IsMine)
            {
                Item_Data iData = Resources.Load<Item_Data>("ScriptableObjects/ConeHat_ItemData");
                // Integer Random.Range excludes the maximum, so with 3 entries the index is 0, 1
                // or 2.
                myCharacter.SpawnItemIntoInventory(iData.itemResourceData[Random.Range(0, iData.itemResourceData.Count)]);
            }
        }
    }
}
