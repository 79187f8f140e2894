/*
 * Keeps the map settings panel in step with two singletons: MapSettings supplies the selected map
 * data, and GamemodeSettings supplies the time-of-day and weather options and their visibility
 * flag. Both refresh methods run on enable and again whenever either singleton raises its
 * network-settings event. Choices made in the panel flow back through SetTimeOfDay, SetWeather and
 * SetMap, and SetMap reinitializes MapSettings before refreshing from it.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MapSettings_Menu : MonoBehaviour
    {
        [Header("Setup")]
        public Animator popUp;
        public TimeOfDay_ArrowSelection timeOfDay;
        public Weather_ArrowSelection weather;

        [SerializeField]
        private Transform map_layout_parent;

        [Header("Debug")]
        [SerializeField]
        private MapLayout activeLayout;
        [SerializeField]
        private Map_Data lastData;

        private void OnEnable()
        {
            GamemodeSettings.OnNetworkSettingsRecieved += InitializeFromGameSettings;
            MapSettings.OnNetworkSettingsRecieved += InitalizeFromMapSettings;
            // Both refreshes run immediately so the panel reflects changes made while it was
            // disabled and unsubscribed.
            InitalizeFromMapSettings();
            InitializeFromGameSettings();
        }

        private void OnDisable()
        {
            GamemodeSettings.OnNetworkSettingsRecieved -= InitializeFromGameSettings;
            MapSettings.OnNetworkSettingsRecieved -= InitalizeFromMapSettings;
        }

        public void PlayOneRoomMustBeOnError()
        {
            // Fires the "PopUp" trigger on popUp; the name must match a trigger parameter in that
            // Animator's controller.
            popUp.SetTrigger("PopUp");
        }


        private void InitalizeFromMapSettings()
        {
            var mapData = MapSettings.instance.ReferenceData;

            // SpawnMapLayout is called only when the reference data differs from lastData.
            if (mapData != lastData)
            {
                SpawnMapLayout(mapData.mapLayout_prefab);
            }
        }
        
        private void InitializeFromGameSettings()
        {
            var gamemodeJSON = GamemodeSettings.instance.ActiveSettings;
            // Visibility here comes from ActiveSettings' MenuSettingsAllowed, not ReferenceData as
            // in the game rules menu; weather has no visibility flag and is always updated.
            timeOfDay.gameObject.SetActive(gamemodeJSON.MenuSettingsAllowed.AllowTimeOfDayEdit);
            timeOfDay.SetSelectionSilent(gamemodeJSON.MapOptions.timeOfDay);
            weather.SetSelectionSilent(gamemodeJSON.MapOptions.weather);
        }

        private void SpawnMapLayout(MapLayout toSpawn)
        {
            // This doesnt really do anything....
        }
        
        public void SetTimeOfDay(TimeOfDay_Data.TimeOfDay timeOfDay)
        {
            GamemodeSettings.instance.SetTimeOfDay(timeOfDay);
        }

        public void SetWeather(Weather.WeatherType weather)
        {
            GamemodeSettings.instance.SetWeather(weather);
        }

        public void SetMap(Map_Data map)
        {
            MapSettings.instance.InitializeFromMapData(map);
            // Refreshes right away instead of waiting for MapSettings' network event.
            InitalizeFromMapSettings();
        }
    }
}
