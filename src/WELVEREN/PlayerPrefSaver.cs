using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WELVEREN
{
    /// <summary>
    /// Use this class to save and load player prefs
    /// </summary>
    public abstract class PlayerPrefSaver : MonoBehaviour
    {
        // Default value for the float in case the PlayerPref is not found
        public float defaultFloatValue = 0.5f;

        /// <summary>
        /// Type of value we want to save inside the corresponding PlayerPref
        /// </summary>
        public enum Type
        {
            FLOAT
        }


        /// <summary>
        /// Only FLOAT is handled by the load paths, so any other value leaves OnLoad uncalled.
        /// </summary>
        public Type type;
        public string PlayerPref;
        public bool saveSystemValue;

        // Decide which player pref needs to be set
        protected abstract void DetermineSave();

        // On awake try to find wihch value we need to load
        private void Awake()
        {
            // The SYSTEM value loads first on Awake; OnEnable then overrides it with the player's
            // own value when a party member exists.
            if (saveSystemValue)
            {
                // For the moment we just care about the float as we only save sliders
                // If we want to save multiple type of settings we can use a switch
                if (type == PlayerPrefSaver.Type.FLOAT)
                    OnLoad(PlayerPrefsManager.GetFloat("SYSTEM", PlayerPref, defaultFloatValue));
            }
        }

        /// <summary>
        /// Runs every time the object is enabled, so reopening a menu reloads the player's saved
        /// value over whatever was left on screen.
        /// </summary>
        private void OnEnable()
        {
            // For the moment we just care about the float as we only save sliders
            // If we want to save multiple type of settings we can use a switch
            if (PlatformHandler.instance != null && PartyManager.instance.PartyMembers.Count > 0 && type == PlayerPrefSaver.Type.FLOAT)
                OnLoad(PlayerPrefsManager.GetFloat(PlatformHandler.instance.GetUniquePlayerId(), PlayerPref, defaultFloatValue));
        }

        /// <summary>
        /// Saving happens when the object is disabled, so closing the menu is what commits a
        /// changed value.
        /// </summary>
        private void OnDisable()
        {
            DetermineSave();
        }

        // Called when the playr pref is loaded
        protected virtual void OnLoad(float loaded)
        {

        }

        // Use this function to save the player pref
        protected void SavePlayerPref(float value)
        {
            // Saves under the player's unique id only when a platform handler exists and the party
            // is not empty; otherwise only the SYSTEM copy, if enabled, is written.
            if (PlatformHandler.instance != null && PartyManager.instance.PartyMembers.Count > 0)
                PlayerPrefsManager.SaveFloat(PlatformHandler.instance.GetUniquePlayerId(), PlayerPref, value);

            if (saveSystemValue)
                PlayerPrefsManager.SaveFloat("SYSTEM", PlayerPref, value);
        }
    }
}
