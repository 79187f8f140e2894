/*
 * Sets up weather visuals and ambience at start, then keeps an audio switch in step with where the
 * local player is. In a game, a rain object that is already active starts the rain and wind
 * sounds, and the DaddysNightmare clouds show only in that mode. With no game mode, the menu
 * weather choice turns on rain or fires the snow event. While rain or snow is marked active,
 * Update checks the rooms of local characters and sets the Inside or Outside switch when it
 * changes.
 */
using System;
using Homebrew;
using UnityEngine;
using UnityEngine.Events;

namespace WELVEREN
{
    public class Weather : MonoBehaviour
    {
        public enum WeatherType
        {
            Sunny,
            Rainy,
            Snowy,
            Heatwave,
            None
        }

        [SerializeField]
        GameObject rain;
        [SerializeField]
        GameObject daddysNightmareClouds;

        [SerializeField]
        [Foldout("Debug")]
        private WeatherType weatherLoaded = WeatherType.None;

        string rainSoundStart = "Heavy_Rain_Ambience_Start";
        string windSoundStart = "Windy_Ambience_Start";

        string insideOutsideSwitch = "Inside_Outside";

        string snowStart = "Snow_Ambience_Start";
        
        /// <summary>
        /// NotSet is the starting value, so the first check always sends a switch.
        /// </summary>
        enum InsideOutsideSwitchState
        {
            NotSet,
            Inside,
            Outside
        }

        InsideOutsideSwitchState insideOutsideSwitchState;

        bool characterIsOutside = false;
        bool outsideIsPlaying = false;

        bool rainActive;
        bool snowActive;

        [SerializeField]
        UnityEvent onSnowEvent;
        /// <summary>
        /// Read only when no game mode exists; None leaves the menu without weather.
        /// </summary>
        [SerializeField]
        WeatherType weatherInMenu;

        private void Start()
        {
            if(GameMode.instance != null)
            {
                if (rain.gameObject.activeInHierarchy)
                {
                    // Rain counts as active only if the rain object is already active in the
                    // scene; it is not turned on here.
                    rainActive = true;
                    SoundManager.PlaySound(rainSoundStart, gameObject);
                    SoundManager.PlaySound(windSoundStart, gameObject);
                }

                daddysNightmareClouds.gameObject.SetActive(GameMode.instance is DaddysNightmare);
            }
            else 
            {
                if (weatherInMenu != WeatherType.None)
                {
                    if (weatherInMenu == WeatherType.Rainy)
                    {
                        rain.gameObject.SetActive(true);
                        
                    }

                    if (weatherInMenu == WeatherType.Snowy)
                    {
                        onSnowEvent.Invoke();
                    }
                }
            }

        }

        private void Update() { Update_InsideOutsideSwitch(); }

        void Update_InsideOutsideSwitch()
        {

            if (rainActive || snowActive)
            {

                characterIsOutside = false;

                // Any locally owned character in an Outdoor room counts as outside.
                for (int i = 0; i < Character.ActiveCharacters.Count; i++)
                {
                    if (Character.ActiveCharacters[i].phoView.IsMine &&
                        Character.ActiveCharacters[i].CurrentRoom.Type == Room.RoomType.Outdoor)
                    {
                        characterIsOutside = true;
                    }
                }

                SetInsideOutsideSwitch(characterIsOutside ? InsideOutsideSwitchState.Outside : InsideOutsideSwitchState.Inside);

            }
        }

        void SetInsideOutsideSwitch(InsideOutsideSwitchState newInsideOutsideSwitchState)
        {
            if (insideOutsideSwitchState == newInsideOutsideSwitchState) { return; }
            
            insideOutsideSwitchState = newInsideOutsideSwitchState;


            // The enum name, Inside or Outside, is passed as the switch value.
            SoundManager.SetSwitch(insideOutsideSwitch, insideOutsideSwitchState.ToString(), gameObject);
            

        }

    }
}
