using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    /// <summary>
    /// Use this provided class to save and load a player pref based based on the user's UID
    /// You need to provide a unique id ( ex. "MusicVolume") as well as the name of the player pref witch will describe how to use that unique id (ex. "MusicVolume")
    /// 
    /// Full exemple : 
    /// You have a slider with a unique id : "ABCD" 
    /// You want the result of the slider to be saved insid ethe "MusicVolume" player pref (from Audio menu panel)
    /// To do that type in the Unique Id ( id of the slider ) => "ABCD"
    /// And for the player pref ( the dynamic player pref to save data in ) => "MusicVolume"
    /// 
    /// When the menu will be opened the player specific FloatData will be loaded into the specific UID (here "ABCD")
    /// </summary>
    public class SliderPlayerPref : PlayerPrefSaver
    {
        /// <summary>
        /// Saves only when the slider value differs from the last loaded value, avoiding writes
        /// when a menu is opened and closed unchanged.
        /// </summary>
        public Slider mySlider;

        private float prevValue;
        private float curValue;

        protected override void OnLoad(float loaded)
        {
            base.OnLoad(loaded);

            // prevValue is set with the slider so the next DetermineSave compares against what was
            // loaded.
            prevValue = mySlider.value = loaded;
        }

        /// <summary>
        /// prevValue starts at 0 if nothing was loaded, so a slider left at 0 in that case is never
        /// saved.
        /// </summary>
        protected override void DetermineSave()
        {
            curValue = mySlider.value;
            if (curValue != prevValue)
                SavePlayerPref(mySlider.value);
        }
    }
}
