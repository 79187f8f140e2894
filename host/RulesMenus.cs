// The lobbies' rule menus (game rules, map settings, item rules), each control wired to its menu as the inspector wires it; the item spawner's data; the house's side of the rules.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Michsky.UI.Zone;
using WELVEREN;
using static Host.Scenes;
using static Host.SettingsMenus;
using BuffOption = Perk_ArrowSelection.BuffOption;
using CameraOption = CameraMode_ArrowSelection.GamemodeCameraOptions;
using Rate = WELVEREN.ItemSpawner.ItemSpawnRate;

namespace Host
{
    public static class RulesMenus
    {
        /// <summary>The game modes the rules menu offers, by Resources path.</summary>
        public static readonly string[] Modes = { "Gamemodes/Classic", "Gamemodes/PointParty", "Gamemodes/DaddysNightmare" };

        /// <summary>Builds a lobby's rule menus as main panels, closed: its button on the lobby ("GameRulesButton", ...) swaps the menu in for the lobby,
        /// and its Back swaps the lobby in again, whose reopening redraws it.</summary>
        public static void Build(MainPanelManager panels, WELVERENMenu lobby)
        {
            GameRules(Sub(panels, lobby, "GameRules"));
            MapSettings(Sub(panels, lobby, "MapSettings"));
            ItemRules(Sub(panels, lobby, "ItemRules"));
        }

        /// <summary>The item spawner: the master item list and the rates' colours.</summary>
        public static void Spawner(ItemSpawner spawner)
        {
            spawner.MasterItemList = Data.Items();
            spawner.Colors = Data.RateColors;
        }

        static WELVERENMenu Sub(MainPanelManager panels, WELVERENMenu lobby, string name)
        {
            var menu = MainUI.Menu<WELVERENMenu>(panels.transform, name);
            NetworkMenus.SwapTo(MainUI.Button(lobby.transform, name + "Button"), panels, menu);
            NetworkMenus.SwapTo(MainUI.Button(menu.transform, "Back"), panels, lobby);
            return menu;
        }

        static T[] All<T>() => (T[])System.Enum.GetValues(typeof(T));

        static void GameRules(WELVERENMenu menu)
        {
            var rules = menu.gameObject.AddComponent<GameRules_Menu>();
            Transform root = menu.transform;
            Set(rules, "menu", menu);
            Set(rules, "gamemode_selection", Picker<Gamemode_ArrowSelection, GamemodeSettings_Data>(root, "Gamemode", rules.SetGamemode, Modes.Select(Resources.Load<GamemodeSettings_Data>).ToArray()));
            // The time limit's parent hides with it.
            var time = new GameObject("TimeLimit");
            time.transform.SetParent(root, false);
            Set(rules, "timelimit_slider", Slider(time.transform, "TimeLimitSlider", 0, 30, rules.SetTimeLimit));
            var points = Slider(root, "PointsToWin", 1, 99, rules.SetPointsToWin);
            Set(points, "title", Child<TextMeshProUGUI>(points.gameObject, "Title"));
            Set(rules, "pointsToWin_slider", points);
            Set(rules, "respawnTime_slider", Slider(root, "RespawnTime", 0, 30, rules.SetRespawnTime));
            Set(rules, "babyHealth_slider", Slider(root, "BabyHealth", 10, 300, rules.SetBabyHealth));
            Set(rules, "daddyHealth_slider", Slider(root, "DaddyHealth", 10, 300, rules.SetDaddyHealth));
            Set(rules, "perk_selection", Picker<Perk_ArrowSelection, BuffOption>(root, "Perks", rules.SetPerks, All<BuffOption>()));
            Set(rules, "skin_buffs_selection", Picker<Perk_ArrowSelection, BuffOption>(root, "SkinBuffs", rules.SetSkinBuffs, All<BuffOption>()));
            Set(rules, "cameraMode_selection", Picker<CameraMode_ArrowSelection, CameraOption>(root, "CameraMode", rules.SetCameraMode, All<CameraOption>()));
            Set(rules, "freeForAll_toggle", Toggle(root, "FreeForAll", rules.SetFreeForAll));
            Set(rules, "xPointsWins_toggle", Toggle(root, "XPointsWins", rules.SetXPointsWins));
            Set(rules, "allowBabyRespawns_toggle", Toggle(root, "AllowBabyRespawns", rules.SetAllowBabyRespawns));
            Set(rules, "allowDaddyRespawns_toggle", Toggle(root, "AllowDaddyRespawns", rules.SetAllowDaddyRespawns));
        }

        /// <summary>Time of day, weather, and the house's layout: a button per room that the layout turns on or off.</summary>
        static void MapSettings(WELVERENMenu menu)
        {
            var map = menu.gameObject.AddComponent<MapSettings_Menu>();
            map.popUp = Child<Animator>(menu.gameObject, "OneRoomMustBeOn");
            map.timeOfDay = Picker<TimeOfDay_ArrowSelection, TimeOfDay_Data.TimeOfDay>(menu.transform, "TimeOfDay", map.SetTimeOfDay, All<TimeOfDay_Data.TimeOfDay>());
            map.weather = Picker<Weather_ArrowSelection, Weather.WeatherType>(menu.transform, "Weather", map.SetWeather, All<Weather.WeatherType>());
            var layout = Child<MapLayout>(menu.gameObject, "MapLayout");
            Set(map, "map_layout_parent", layout.transform);
            layout.mapButtons = System.Array.ConvertAll(Data.HouseRooms, room =>
            {
                var go = MainUI.Button(layout.transform, room).gameObject;
                var toggle = go.AddComponent<MapRoom_Toggle>();
                Set(toggle, "button", go.GetComponent<Button>());
                Set(toggle, "onBlock", new ColorBlock { normalColor = Color.white });
                Set(toggle, "offBlock", new ColorBlock { normalColor = Color.gray });
                toggle.off_icon = Child<Image>(go, "Off");
                go.GetComponent<Button>().onClick.AddPersistentListener(() => layout.ToggleRoom(toggle));
                return toggle;
            });
        }

        /// <summary>The item list (a button template the menu clones per item), the all-items rate and the search.</summary>
        static void ItemRules(WELVERENMenu menu)
        {
            var items = menu.gameObject.AddComponent<ItemRules_Menu>();
            var go = menu.gameObject;
            Set(items, "menu", menu);
            var list = Child<RectTransform>(go, "Items");
            Set(items, "toggleButtonsParent", list);
            var template = MainUI.Button(list, "Item").gameObject.AddComponent<ItemToggleButton>();
            Set(template, "button", template.GetComponent<WELVERENButton>());
            Set(template, "itemIcon", Child<Image>(template.gameObject, "Icon"));
            Set(template, "spawnRateColor", Child<Image>(template.gameObject, "RateColor"));
            Set(template, "offIcon", Child<Image>(template.gameObject, "Off"));
            Set(template, "itemName", Child<TextMeshProUGUI>(template.gameObject, "Name"));
            template.GetComponent<Button>().onClick.AddPersistentListener(template.ToggleSpawnRate);
            Set(items, "toggleButtonPrefab", template);
            Set(items, "spawnRateSelection", Picker<ItemSpawnRate_ArrowSelection, Rate>(go.transform, "AllItems", items.SetAllItemRates, Rate.Off, Rate.Low, Rate.Medium, Rate.High));
            Set(items, "search_text", Child<TextMeshProUGUI>(go, "SearchText"));
            var search = Child<TMP_InputField>(go, "Search");
            search.onValueChanged.AddPersistentListener(items.Search);
            Set(items, "search_inputField", search);
            Set(items, "clearSearch_button", MainUI.Button(go.transform, "ClearSearch", items.ClearSearch));
        }

        /// <summary>The house's side of the rules: the map's times of day and weathers (rain shown when rainy), the weather's ambience,
        /// an outdoor yard that tells characters where they are, and an item spawn area the nursery's drawer spawns into when first opened.</summary>
        public static void House(Map map)
        {
            Set(map, "supportedTimeOfDay", Data.TimesOfDay());
            var weathers = Data.Weathers();
            Set(map, "supportedWeather", weathers);
            var weather = new GameObject("Weather").AddComponent<Weather>();
            var rain = Child<Transform>(weather.gameObject, "Rain").gameObject;
            rain.SetActive(false);
            var clouds = Child<Transform>(weather.gameObject, "DaddysNightmareClouds").gameObject;
            clouds.SetActive(false);
            Set(weather, "rain", rain);
            Set(weather, "daddysNightmareClouds", clouds);
            Set(map, "weatherSettings", weathers.ConvertAll(w => new Map.WeatherBonusSettings
            {
                name = w.type.ToString(),
                toActivate = w.type == Weather.WeatherType.Rainy ? new List<GameObject> { rain } : new List<GameObject>(),
                toDeactivate = new List<GameObject>(),
                onWeatherLoaded = new UnityEvent(),
            }));

            var yard = Child<Room>(map.gameObject, "Yard");
            yard.transform.position = new Vector3(0, 0, 30);
            yard.RoomName = "Yard";
            yard.haveOutlets = false;
            Set(yard, "type", Room.RoomType.Outdoor);
            var rooms = map.rooms.Append(yard).Select(Occlusion).ToList();
            Set(Child<OcclusionDoor>(yard.gameObject, "BackDoor"), "connectedRooms", rooms);
            Child<RoomPortal>(yard.gameObject, "Window").linkedRooms.AddRange(rooms);

            var area = Child<BoxCollider>(map.rooms[map.rooms.Length - 1].gameObject, "ItemSpawnArea").gameObject.AddComponent<SpawnArea>();
            area.spawnOnStart = false;
            area.spawnAmount = 3;
            Set(map.rooms[0].GetComponentInChildren<FixedDrawer>(), "spawnOnDrawerOpen", area);
        }

        /// <summary>A room's occlusion trigger (10 m around it), by which characters and objects know the room they are in.</summary>
        static RoomOcclusion Occlusion(Room room)
        {
            var bounds = Child<BoxCollider>(room.gameObject, "Bounds");
            bounds.gameObject.layer = 31;
            bounds.isTrigger = true;
            bounds.size = new Vector3(10, 10, 10);
            var occlusion = room.gameObject.AddComponent<RoomOcclusion>();
            occlusion.OcclusionTriggers = new Collider[] { bounds };
            return occlusion;
        }
    }
}
