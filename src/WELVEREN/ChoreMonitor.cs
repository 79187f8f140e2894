/*
 * Tracks chores on a watch screen with one `ChoreBox` per chore, in the order chores are first
 * seen. `AddChore` appends a chore and shows its icon in the next box on a yellow background.
 * `UpdateChore` first adds a chore that is not yet listed, then turns that chore's box green. The
 * chore list is created lazily by whichever of `ContainsChore` or `AddChore` runs first, and a
 * chore's box index always equals its list index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region HEART MACHINE YOUR BODY AS FLESH CHAMBER
namespace WELVEREN
{
    /*
     * Manages chore screen on the daddywatch
     */
    public class ChoreMonitor : DaddyWatchScreen
    {
       
        #region PUBLIC FIELDS
        #region SPECIFIC GAME COMPONENTS
        #region MONO-BEHAVIOUR PARTS
        #region CHORE BOX
        /*
       * CHORE BOX: one box per chore
       */
        [System.Serializable]
        public class ChoreBox
        {
            /// <summary>
            /// The root object of the box; it is activated when a chore is assigned to this box.
            /// </summary>
            public GameObject gameObject;
            public Image image;
            /// <summary>
            /// Tinted yellow when the chore is added and green once `UpdateChore` reports it.
            /// </summary>
            public Image background;
            public Text choreScore;
        }
        #endregion
        #endregion
        #endregion
        #endregion
        #region PRIVATE FIELDS
        #region INTERNAL DATA
        public DaddyWatch myWatch;


        #endregion
        #region SPECIFIC GAME COMPONENTS
        #region HIDDEN PUBLIC FIELDS
        #region MONO-BEHAVIOUR PARTS
        #region LISTS
        /// <summary>
        /// Created on first use rather than in a lifecycle method, so every entry point checks for
        /// null before touching it.
        /// </summary>
        private List<Chore> chores;
        #endregion
        #region PRIVATE FIELDS SEQUENCE
        /// <summary>
        /// Boxes are filled in list order; the n-th chore added uses `choreBoxes[n - 1]`.
        /// </summary>
        public ChoreBox[] choreBoxes;
        #region PM PARTS
        #endregion
        #endregion
        #endregion
        #endregion
        #endregion
        #region PROCEDURAL LOGIC
        #region STATIC ACCESS
            /// <summary>
            /// Creating the list here means an unseen chore returns false instead of throwing
            /// before any chore has been added.
            /// </summary>
            public bool ContainsChore(Chore c)
            {
            if (chores == null)
            {
                chores = new List<Chore>();
            }
            return chores.Contains(c);

            }
        #endregion
        #region Chore checkers for Daddy Watch

            public void AddChore(Chore c)
            {
                if(chores == null)
                {
                    chores = new List<Chore>();
                }
                chores.Add(c);
                // `Count - 1` is the new chore's list index. For example, the third chore added
                // fills `choreBoxes[2]`.
                choreBoxes[chores.Count - 1].image.sprite = c.choreIcon;
                choreBoxes[chores.Count - 1].background.color = Color.yellow;
                choreBoxes[chores.Count - 1].gameObject.SetActive(true);
            }

            public void UpdateChore(Chore c)
            {
                // An unseen chore is added in yellow and then immediately turned green by the loop
                // below.
                if (!ContainsChore(c))
                {
                    AddChore(c);
                }
                // The loop colours every box whose chore matches. A chore added twice through
                // direct `AddChore` calls therefore turns both of its boxes green.
                for(int i = 0; i < chores.Count; i++)
                {
                    if(c == chores[i])
                    {
                        choreBoxes[i].background.color = Color.green;
                    }
                }
            }
        #endregion
        #endregion
        #endregion
    }
}
#endregion
