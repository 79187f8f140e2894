/*
 * A skin that, once applied, spawns the dr_BarbyData item into the character's inventory, only on
 * the client that owns that character.
 */
using System.Collections;
using UnityEngine;

namespace WELVEREN
{
    public class RealisticDaddy : SkinScript
    {
        public Item_Resources_Data dr_BarbyData;

        protected override void Apply()
        {
            base.Apply();
            if (!myCharacter.phoView.IsMine) return;
            myCharacter.SpawnItemIntoInventory(dr_BarbyData);
        }

        IEnumerator WaitToPickUP(Drinkable barby)
        {
            yield return null;
            barby.Interact(myCharacter);
        }
    }
}
