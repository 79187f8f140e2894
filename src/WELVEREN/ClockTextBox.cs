/*
 * A serializable holder for a UI `Text` that `SetGameTime` fills with the current game time string
 * from the active game mode.
 */
using UnityEngine;
using UnityEngine.UI;

#region HEART MACHNIE YOUR BODY AS FLESH CHAMBER
namespace WELVEREN
{
    /*
     * Manages the Text for the clock UI 
     */
    [System.Serializable]
    public class ClockTextBox 
    {
        #region PRIVATE FIELDS
        #region INTERNAL DATA
        public Text boop;
        #endregion
        #endregion
        #region SPECIFIC GAME COMPONENTS
        #region PM PARTS
        public void SetGameTime()
        {
            // This reads the static `GameMode.instance`, so it can only run while a game mode
            // instance exists.
            boop.text = GameMode.instance.GetGameTimeString();
        }
        #endregion
        #endregion
    }
}
#endregion
