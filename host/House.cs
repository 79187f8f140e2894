// The house ("TheHouse_Scene"): the menu camera and the map the matches are played on, its rooms, cribs and daddy spawns (no art).
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static class House
    {
        /// <summary>The scene: in the menus its camera is the menu camera; in a match its Map places the players and its event system serves the HUDs.</summary>
        public static void Build()
        {
            var cam = new GameObject("MenuCamera");
            Scenes.Set(cam.AddComponent<MenuCamera>(), "cam", cam.AddComponent<Camera>());
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();

            var mapGo = new GameObject("Map");
            var map = mapGo.AddComponent<Map>();
            map.mapInfo = Resources.Load<Map_Data>("Map/TheHouse_Data");
            map.rooms = new Room[Data.HouseRooms.Length];
            for (int i = 0; i < map.rooms.Length; i++)
            {
                map.rooms[i] = Room(mapGo.transform, Data.HouseRooms[i], new Vector3(i * 10, 0, 0));
            }
            World.Build(map.rooms);
            RulesMenus.House(map);
        }

        /// <summary>A room with a crib position and a daddy spawn.</summary>
        static Room Room(Transform parent, string name, Vector3 position)
        {
            var room = Scenes.Child<Room>(parent.gameObject, name);
            room.transform.position = position;
            room.RoomName = name;
            room.haveOutlets = false;
            var crib = Scenes.Child<CribSpawnPosition>(room.gameObject, "CribPosition");
            crib.transform.localPosition = new Vector3(-2, 0, 0);
            var daddy = new GameObject("DaddySpawn").transform;
            daddy.SetParent(room.transform, false);
            daddy.localPosition = new Vector3(2, 0, 0);
            room.spawns.babyCribPositions = new[] { crib };
            room.spawns.daddySpawns = new[] { daddy };
            return room;
        }
    }
}
