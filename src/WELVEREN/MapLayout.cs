/*
 * Keeps a set of room toggles in sync with the map settings. While enabled, it listens for
 * MapSettings.OnNetworkSettingsRecieved and re-reads each room's on/off flag, matching toggles to
 * rooms by index. ToggleRoom flips one toggle and writes the change back to MapSettings by the
 * same index. It refuses any click when no other room is on.
 */
using UnityEngine;
using WELVEREN;

namespace WELVEREN
{
    public class MapLayout : MonoBehaviour
    {
        MapSettings_Menu linkedMenu;

        [Header("Make this parallel to the list on your Map_Data object.")]
        //---The map rooms toggle that can be used to quickly select
        public MapRoom_Toggle[] mapButtons;
        public MapRoom_Toggle toSelect;

        private void Awake()
        {
            linkedMenu = GetComponentInParent<MapSettings_Menu>();
        }

        private void OnEnable()
        {
            //---Add initializer to settings event
            MapSettings.OnNetworkSettingsRecieved += InitializeFromMapSettings;
            // Runs once right away so the toggles show the current settings without waiting for
            // the event.
            InitializeFromMapSettings();
        }

        private void OnDisable()
        {
            //---Remove initializer to settings event
            MapSettings.OnNetworkSettingsRecieved -= InitializeFromMapSettings;
        }

        public void InitializeFromMapSettings()
        {
            //---Get active rooms
            Map_JSON rooms = MapSettings.instance.ActiveSettings;

            //---The two lists must be parallel otherwise it will crash and make sad faces
            if(mapButtons.Length != rooms.rooms.Length)
            {
                // On a length mismatch no toggle is updated, so all keep their previous state.
                Debug.LogError("Error. You map layout rooms does not match the settings");
                return;
            }

            for (int i = 0; i < mapButtons.Length; i++)
            {
                mapButtons[i].Set(rooms.rooms[i].isOn);
            }
        }

        public void ToggleRoom(MapRoom_Toggle toggle)
        {
            // Counts rooms that are on, excluding the clicked one; e.g., if only the clicked room
            // is on, onRooms is 0, the error plays and nothing changes.
            int onRooms = 0;
            foreach (MapRoom_Toggle mapButton in mapButtons)
            {
                if (mapButton.isOn && mapButton != toggle)
                {
                    onRooms++;
                }
            }

            if (onRooms == 0)
            {
                linkedMenu.PlayOneRoomMustBeOnError();
                return;
            }

            toggle.Set(!toggle.isOn);
            // GetId returns -1 for a toggle that is not in mapButtons, and that value goes to
            // SetRoom as is.
            int id = GetId(toggle);
            MapSettings.instance.SetRoom(id, toggle.isOn);
        }

        int GetId(MapRoom_Toggle toggle)
        {
            for(int i = 0; i < mapButtons.Length; i++)
            {
                if (mapButtons[i] == toggle)
                    return i;
            }

            return -1;
        }
    }
}
