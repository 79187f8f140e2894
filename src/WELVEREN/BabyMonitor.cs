/*
 * Drives a watch screen that shows stats for each baby. `Activate` lays out up to eight displays
 * for the babies in `curBabies`, `UpdateScreen` refreshes each shown display from its matching
 * baby, and `Deactivate` turns off every display. `curBabies` has to be assigned before `Activate`
 * or `UpdateScreen` runs. Display slot i always pairs with `curBabies[i]`.
 */
using MultiplayerImport;
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region HEART MACHINE YOUR BODY AS FLESH CHAMBER
namespace WELVEREN
{
    //Manages the babyMonitors screen.
    public class BabyMonitor : DaddyWatchScreen
    {
        #region SPECIFIC GAME COMPONENTS
        #region MONO-BEHAVIOUR PARTS
        /// <summary>
        /// These slots are matched by index to `curBabies`, and only the first eight are ever used.
        /// The array therefore needs at least as many entries as the smaller of eight and the baby
        /// count.
        /// </summary>
        public BabyDisplay[] babyDisplays;
        #region HIDDEN PUBLIC FIELDS
        #region HIDDEN SCRIPT REFERENCES
        /// <summary>
        /// Hidden from the inspector because it is assigned at runtime; index order decides which
        /// display shows which baby.
        /// </summary>
        [HideInInspector]
        public List<Character> curBabies;

        #endregion
        #endregion
        #endregion
        #region SCREEN BEHAVIOURS
        //Updates the stats shown on the baby displays
        public override void UpdateScreen()
        {
            UpdateStats();
        }

        #endregion
        #region WATCH SCREEN BEHAVIOURS
        //Activates the screen
        public override void Activate()
        {
            base.Activate();
            // With no babies, no display is laid out and the screen only runs the base activation.
            if (curBabies.Count != 0)
            {
                UpdateDisplays();
            }
        }
        #region BABY MONITOR BEHAVIOURS
        private void UpdateDisplays()
        {
            if(curBabies.Count > 0)
            {
                for (int i = 0; i < curBabies.Count; i++)
                {
                    // Babies past the eighth get no display, so a ninth baby is simply not shown.
                    if (i < 8)
                    {
                        // Each display gets its slot index and the total baby count. For example,
                        // three babies give calls `(0, 3)`, `(1, 3)` and `(2, 3)`.
                        babyDisplays[i].Activate(i, curBabies.Count);
                    }
                }
            }
            
        }

        private void UpdateStats()
        {
            if (curBabies.Count > 0)
            {
                for (int i = 0; i < curBabies.Count; i++)
                {
                    if(i < 8)
                    {
                        // Uses the same index and the same cap of eight as `UpdateDisplays`, so
                        // each refreshed display is one that `Activate` laid out.
                        babyDisplays[i].UpdateStats(curBabies[i]);
                    }
                    
                }
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // This loops over all displays, not over `curBabies`, so slots left over from a larger
            // earlier baby list are cleared too.
            for (int i = 0; i < babyDisplays.Length; i++)
            {
                babyDisplays[i].Deactivate();
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
#endregion
