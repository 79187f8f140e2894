/*
 * Only on the client that owns the character is the ballblasta item spawned into that character's
 * inventory.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class DeputyHat : SkinScript
    {
        public Item_Resources_Data ballblasta;
        protected override void Apply()
        {
            base.Apply();
            if (myCharacter.phoView.IsMine)
            {
                myCharacter.SpawnItemIntoInventory(ballblasta);
            }
        }
    }
}
