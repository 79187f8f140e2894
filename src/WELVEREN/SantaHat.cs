/*
 * A skin that, once applied, gives the owning client a random item from giftData. On every physics
 * step it puts ballJoint and all its children on the IgnoreRaycast layer.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SantaHat : SkinScript
    {
        public Item_Data giftData;

        [SerializeField]
        private GameObject ballJoint;

        protected override void Apply()
        {
            base.Apply();
            if (myCharacter.phoView.IsMine)
            {
                Item_Resources_Data randomData = giftData.GetRandomData();
                myCharacter.SpawnItemIntoInventory(randomData);
            }
        }

        private void FixedUpdate()
        {
            ballJoint.SetLayerRecursively(Layers.IgnoreRaycast);
        }
    }
}
