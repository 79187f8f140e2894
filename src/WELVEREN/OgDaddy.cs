/*
 * A skin that, once applied, gives the owning client's character a vacuum item. If reversed is
 * set, it switches the Skins sound to Reversed on every copy of the character.
 */
using UnityEngine;

namespace WELVEREN
{
    public class OgDaddy : SkinScript
    {
        public Item_Resources_Data vacuumm;
        public bool reversed;

        protected override void Apply()
        {
            base.Apply();
            if(myCharacter.phoView.IsMine)
                myCharacter.SpawnItemIntoInventory(vacuumm);
            if (reversed)
                SoundManager.SetSwitch("Skins", "Reversed", myCharacter.gameObject);
        }
    }
}
