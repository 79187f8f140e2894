/*
 * On initialize, after base setup, sets the baby's inventory size to 2.
 */
namespace BabyPerks
{
    using UnityEngine;
    using WELVEREN;

    public class SecretStash : BabyPerk
    {
        public override void Initialize(Character myCharacter)
        {
            base.Initialize(myCharacter);
            myBaby.inventorySize = 2;
        }
    }
}
