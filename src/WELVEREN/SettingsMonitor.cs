/*
 * A watch screen for settings that keeps a reference to its `DaddyWatch` and exposes two handlers,
 * one for sound and one for notifications. Each handler takes the new on/off state of its toggle
 * as a bool.
 */
using UnityEngine;
using UnityEngine.UI;

#region HEART MACHINE YOUR BODY AS FLESH CHAMBER
namespace WELVEREN
{
    public class SettingsMonitor : DaddyWatchScreen
    {
       
        #region PRIVATE FIELDS
        #region INTERNAL DATA
        public DaddyWatch myWatch;
        #endregion
        #endregion
        #region PUBLIC FIELDS
        #region SCRIPT REFERENCES

        #endregion
        #endregion
        #region SPECIFIC GAME COMPONENTS
        #region MONO-BEHAVIOUR PARTS
      
        public void ChangeSound(bool isOn)
        {
        }

        public void ChangeNotification(bool isOn)
        {
        }
        #endregion
        #region PM PARTS

        #endregion
        #endregion
        #region PROCEDURAL LOGIC
        #region STATIC ACCESS

        #endregion

        #endregion
    }
}
#endregion
