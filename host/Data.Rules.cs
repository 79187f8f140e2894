// The rules' data assets: the item list the spawner and its menu read, the blank item prefabs it spawns, the times of day and the weathers the house supports.
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static partial class Data
    {
        /// <summary>The items that spawn in a match, in the master item list's order.</summary>
        public static readonly string[] ItemNames = { "Book", "Hammer", "Toaster" };

        /// <summary>The menus' colours of the spawn rates, by ItemSpawnRate: Medium, Low, Off, High.</summary>
        public static readonly Color[] RateColors = { Color.green, Color.yellow, Color.gray, Color.red };

        /// <summary>The master item list: each item's name and the Resources path of its prefab ("Item/&lt;name&gt;").</summary>
        public static Item_Data Items()
        {
            var list = ScriptableObject.CreateInstance<Item_Data>();
            list.itemResourceData = new List<Item_Resources_Data>();
            foreach (string name in ItemNames)
            {
                list.itemResourceData.Add(Item(name));
            }
            return list;
        }

        /// <summary>An item's data: its name and the Resources path of its prefab ("Item/&lt;name&gt;").</summary>
        public static Item_Resources_Data Item(string name)
        {
            var item = ScriptableObject.CreateInstance<Item_Resources_Data>();
            item.name = item.itemName = name;
            item.prefabPath = "Item/" + name;
            return item;
        }

        /// <summary>Registers a blank prefab per item: the Item with its PhotonView, rigidbody and colliders.</summary>
        public static void RegisterItems()
        {
            foreach (string name in ItemNames)
            {
                Resources.Register("Item/" + name, EngineLoop.Asset(() =>
                {
                    var go = new GameObject(name);
                    go.AddComponent<PhotonView>();
                    go.AddComponent<Rigidbody>();
                    Scenes.Child<BoxCollider>(go, "Colliders");
                    return go.AddComponent<Item>();
                }).gameObject);
            }
        }

        /// <summary>Daytime and nighttime, each with its skybox.</summary>
        public static List<TimeOfDay_Data> TimesOfDay()
        {
            var times = new List<TimeOfDay_Data>();
            foreach (TimeOfDay_Data.TimeOfDay time in System.Enum.GetValues(typeof(TimeOfDay_Data.TimeOfDay)))
            {
                var data = ScriptableObject.CreateInstance<TimeOfDay_Data>();
                data._TimeOfDay = time;
                data.skyBox = new Material((Shader)null) { name = time + "Sky" };
                times.Add(data);
            }
            return times;
        }

        /// <summary>Sunny, rainy, snowy and the heat wave, whose object buffs the characters outdoors.</summary>
        public static List<Weather_Data> Weathers()
        {
            var weathers = new List<Weather_Data>();
            foreach (var type in new[] { Weather.WeatherType.Sunny, Weather.WeatherType.Rainy, Weather.WeatherType.Snowy })
            {
                var data = ScriptableObject.CreateInstance<Weather_Data>();
                data.type = type;
                weathers.Add(data);
            }
            var heat = ScriptableObject.CreateInstance<HeatWave_Data>();
            heat.type = Weather.WeatherType.Heatwave;
            heat.Heatwave_Prefab = EngineLoop.Asset(() => new GameObject("HeatWave").AddComponent<HeatWave_Object>());
            Scenes.Set(heat.Heatwave_Prefab, "buff", Resources.Load<HeatWave_Buff>("Buffs/HeatWave_Buff"));
            weathers.Add(heat);
            return weathers;
        }
    }
}
