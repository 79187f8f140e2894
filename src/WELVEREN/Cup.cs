using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    /// <summary>
    /// Cup that can hold one liquid type; an empty cup swings instead of being drunk.
    /// </summary>
    public class Cup : Drinkable
    {
        [System.Serializable]
        //This class is basically just Drinkable.isDrunk but simplified for cups
        public class LiquidSettings
        {
            public enum LiquidType
            {
                None,
                Water,
                Coffee,
            }

            //How filled with Water is the cup?
            public float fillAmount;
            //What Type of Liquid is the Cup filled with?
            public LiquidType type;

            public void SetFilled(float fillAmount, LiquidType type)
            {
                // SetFilled clamps to 0..1, while SetFillAmount stores the value as given.
                this.fillAmount = Mathf.Clamp(fillAmount, 0f, 1f);
                this.type = type;
            }

            public void SetFillAmount(float fillAmount)
            {
                this.fillAmount = fillAmount;
            }

            public void Reset()
            {
                type = LiquidType.None;
                fillAmount = 0f;
            }
        }

        private float startFill;

        public LiquidSettings liquidSettings;

        public override void ActionDown()
        {
            //If there is nothing to drink in this cup...
            if (liquidSettings.type == LiquidSettings.LiquidType.None)
            {
                //Only smash it if it is empty.
                GetCharacter().animController.SetTrigger("Smack");
            }
            else
                base.ActionDown();
        }

        [PunRPC]
        public void SetFilled(int type)
        {
            liquidVolume.level = 1f;
            liquidSettings.SetFilled(1f, (LiquidSettings.LiquidType)type);
        }
    }
}
