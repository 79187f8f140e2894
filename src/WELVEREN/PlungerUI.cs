/*
 * Shows a plunger item's HUD widget: SetItem casts the item to Plunger and stores it, and Update
 * runs only ItemUI's show/hide logic.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class PlungerUI : ItemUI
    {
        public Image plungerImage;

        Plunger plunger;
        const string fullness = "_Fullness";

        public override void SetItem(Item item)
        {
            base.SetItem(item);
            plunger = (Plunger)item;
        }

        protected override void Update()
        {
            base.Update();
        }

    }
}
