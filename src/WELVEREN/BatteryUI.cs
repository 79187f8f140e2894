/*
 * Drives a battery item's HUD widget: ItemUI's Update decides whether it is showing, and while
 * Active the battery's power sets the fill and mask colour of a per-widget material and toggles an
 * out-of-power icon. SetItem must run before the first Update, since both Updates read the item
 * and its Battery.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

namespace WELVEREN
{
    public class BatteryUI : ItemUI
    {
        private string fullness = "_Fullness";
        private string maskColor = "_Maskcolor";

        public Image batteryImage;
        public Image outOfPowerImage;
        public Gradient batteryColorGradient;
        private Material batteryMaterial;
        private Battery battery;

        void Awake()
        {
            // The material is cloned so that setting fill and colour here does not change every
            // Image sharing the same material asset.
            batteryMaterial = Instantiate(batteryImage.material);
            batteryImage.material = batteryMaterial;
        }

        public override void SetItem(Item item)
        {
            base.SetItem(item);
            battery = item.GetComponent<Battery>();
        }

        protected override void Update()
        {
            base.Update();

            if(state == State.Active)
            {
                // Power is scaled by 0.02 for the fill and 0.01 for the gradient position; e.g.,
                // power 50 gives fullness 1.0 and samples the gradient at 0.5.
                batteryMaterial.SetFloat(fullness, battery.GetPower() * 0.02f);
                batteryMaterial.SetColor(maskColor, batteryColorGradient.Evaluate(battery.GetPower() * 0.01f));

                if(battery.GetPower() <= 0)
                {
                    outOfPowerImage.enabled = true;
                }
                else
                {
                    outOfPowerImage.enabled = false;
                }
            }
        }
    }
}
