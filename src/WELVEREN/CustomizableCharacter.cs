/*
 * Holds three arrays of cosmetic options (skins, hats and glasses) and an index into each. Next
 * and Previous step an index with wrap-around, while Set and Get write or read it directly. The
 * index only selects an option; nothing here shows or hides the Skin objects.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class CustomizableCharacter : MonoBehaviour
    {
        /// <summary>
        /// Pairs a display name and numeric id with the GameObject for one option.
        /// </summary>
        [System.Serializable]
        public class Skin
        {
            public string skinName;
            public int skinId;
            public GameObject skin;
        }

        public Skin[] skins;
        public Skin[] hats;
        public Skin[] glasses;

        public int curSkin;
        public int curHat;
        public int curGlasses;

        public void NextSkin()
        {
            curSkin++;
            // Wraps past the end. With 3 skins, index 2 steps to 3 and resets to 0.
            curSkin = curSkin >= skins.Length ? 0 : curSkin;
        }

        public void PreviousSkin()
        {
            // Wraps below zero to the last index. With 3 skins, 0 steps to -1 and becomes 2; an
            // empty array gives -1.
            curSkin--;
            if (curSkin < 0)
                curSkin = skins.Length - 1;
        }

        /// <summary>
        /// Stores the index as given, without a range check, so callers must pass a value within
        /// skins.
        /// </summary>
        public void SetSkin(int curSkin)
        {
            this.curSkin = curSkin;
        }

        public int GetSkin()
        {
            return curSkin;
        }

        public void NextHat()
        {
            curHat++;
            // Same wrap-around rule as NextSkin, applied to hats.
            curHat = curHat >= hats.Length ? 0 : curHat;
        }

        public void PreviousHat()
        {
            curHat--;
            if (curHat < 0)
                curHat = hats.Length - 1;
        }

        public void SetHat(int curHat)
        {
            this.curHat = curHat;
        }

        public int GetHat()
        {
            return curHat;
        }

        public void NextGlasses()
        {
            curGlasses++;
            // Same wrap-around rule as NextSkin, applied to glasses.
            curGlasses = curGlasses >= glasses.Length ? 0 : curGlasses;
        }

        public void PreviousGlasses()
        {
            curGlasses--;
            if (curGlasses < 0)
                curGlasses = glasses.Length - 1;
        }

        public void SetGlasses(int curGlasses)
        {
            this.curGlasses = curGlasses;
        }

        public int GetGlasses()
        {
            return curGlasses;
        }
    }
}
