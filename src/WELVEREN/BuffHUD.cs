using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buff HUD that will hold all buffs that are active on screen below the character
/// BuffHUD lays out the buffs in rows with a max of maxPerRow buffs per row.
/// </summary>

namespace WELVEREN
{
    public class BuffHUD : MonoBehaviour
    {
        /// <summary>
        /// Order of this list is the on-screen order, filled left to right then top to bottom.
        /// </summary>
        List<Buff> activeBuffs;

        public int maxPerRow = 6;
        public float offset = 100f;

        private void Awake()
        {
            activeBuffs = new List<Buff>();
        }

        public void Add(Buff toDisplay)
        {
            activeBuffs.Add(toDisplay);
            UpdateDisplay();
        }

        public void Remove(Buff toRemove)
        {
            activeBuffs.Remove(toRemove);
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            Vector3 pos = Vector3.zero;
            int j = 0, k = 0;
            while (j < activeBuffs.Count)
            {
                // Row k, column i. With maxPerRow 6 and offset 100, the eighth buff (j = 7) sits
                // at (100, -100).
                for (int i = 0;i < maxPerRow && j < activeBuffs.Count; j++, i++)
                {
                    activeBuffs[j].transform.SetParent(this.transform);
                    activeBuffs[j].transform.localScale = Vector3.one;
                    activeBuffs[j].transform.localRotation = Quaternion.identity;
                    pos.Set(offset * i, -(k * offset), 0);
                    activeBuffs[j].myRect.anchoredPosition3D = pos;
                }
                k++;
            }
        }

        public List<Buff> ActiveBuffs()
        {
            return activeBuffs;
        }
    }
}
