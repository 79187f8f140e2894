/*
 * Mirrors the car's boost count onto a row of UI images every frame. Update reads myCar.curBoosts
 * and marks the first that many images as full. It empties the rest and shows partial charge
 * progress on the image at index curBoosts. SetCar must be called before the first Update, because
 * Update_BoostUI reads myCar without a null check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class BabyCarUI : MonoBehaviour
    {
        public Color depletedColor;

        [Serializable]
        public class BoostUI
        {
            public Image boostImage;
            public bool charged;

            protected BabyCarUI myBabyCarUI;

            public void SetCharged()
            {
                boostImage.fillAmount = 1;
                charged = true;
            }

            public void SetDepleted()
            {
                boostImage.fillAmount = 0;
                charged = false;
            }

            public void SetUI(BabyCarUI ui)
            {
                myBabyCarUI = ui;
            }

            public void SetFill(float fill)
            {
                boostImage.fillAmount = fill;
            }
        }

        public BoostUI[] boostUIs;

        public BabyCar myCar;

        public void Update()
        {
            Update_BoostUI();
        }

        public void SetCar(BabyCar car)
        {
            myCar = car;
            for (int i = 0; i < boostUIs.Length; i++)
            {
                boostUIs[i].SetUI(this);
            }
        }

        /// <summary>
        /// Example: with 3 images, curBoosts 1 and charge progress 0.4, image 0 is full, image 1
        /// fills to 0.4 and image 2 stays at 0.
        /// </summary>
        void Update_BoostUI()
        {
            for (int i = 0; i < boostUIs.Length; i++)
            {
                if (i < myCar.curBoosts)
                {
                    // The charged flag makes SetCharged run only on the transition, not on every
                    // frame while the slot stays full.
                    if (!boostUIs[i].charged)
                    {
                        boostUIs[i].SetCharged();
                    }
                }
                else
                {
                    if (boostUIs[i].charged)
                    {
                        boostUIs[i].SetDepleted();
                    }
                    // Each uncharged slot is zeroed every frame. For the slot at index curBoosts,
                    // the check below then replaces that zero with the charge progress.
                    boostUIs[i].SetFill(0);
                }
                
                // When curBoosts is equal to or greater than the image count, no index matches, so
                // no partial fill is shown.
                if (i == myCar.curBoosts)
                {
                    boostUIs[i].SetFill(myCar.GetBoostChargeProgress());
                }
            }
        }
    }
}
