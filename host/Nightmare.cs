// Daddy's Nightmare: its data asset, the daddy's generator HUD, the object spawner with its spawn points in the house's rooms, and the prefabs it spawns (no art).
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using WELVEREN;

namespace Host
{
    /// <summary>
    /// Builds Daddy's Nightmare prefabs and data in code and registers each under the path string
    /// the mode's code asks for.
    /// </summary>
    public static class Nightmare
    {
        /// <summary>Registers the mode's data, its HUD and the prefabs the mode and its spawner load by path.</summary>
        public static void Register()
        {
            // Potion and BrownDrink both map to Drinkable, so those two prefabs differ only in
            // their name.
            var paths = new Dictionary<string, Type>
            {
                ["DaddyWand"] = typeof(DaddyWand), ["Flashlight"] = typeof(Flashlight), ["GasCan"] = typeof(GasCan),
                ["Potion"] = typeof(Drinkable), ["BrownDrink"] = typeof(Drinkable),
            };
            foreach (var item in paths)
            {
                // Since C# 5 a foreach variable is fresh on each pass, so each lambda keeps its
                // own key and type rather than the last entry's.
                Resources.Register("Item/" + item.Key, EngineLoop.Asset(() => Item(item.Key, item.Value)).gameObject);
            }
            Resources.Register("Gamemodes/DaddysNightmare/NightmareGenerator", EngineLoop.Asset(Generator).gameObject);
            Resources.Register("Gamemodes/DaddysNightmare/EvilBox", EngineLoop.Asset(EvilBox).gameObject);
            Resources.Register("Gamemodes/DaddysNightmare/HUD/DaddyHUD", EngineLoop.Asset(() =>
            {
                var hud = new GameObject("DaddyHUD");
                hud.AddComponent<RectTransform>();
                Prefabs.Slots(hud, hud.AddComponent<GeneratorHUD>());
                return hud;
            }));

            var data = ScriptableObject.CreateInstance<DaddysNightmare_Data>();
            data.skyBox = new Material((Shader)null) { name = "NightmareSky" };
            // Sky, equator and ground colors darken from a dim blue at the top to black at the
            // ground.
            data.skyColor = new Color(0.05f, 0.05f, 0.1f);
            data.equatorColor = new Color(0.03f, 0.03f, 0.05f);
            data.groundColor = Color.black;
            data.objectSpawner = EngineLoop.Asset(Spawner);
            data.babyItems = Data.Items();
            // Resource("Item/DaddyWand") gives the item name "DaddyWand" and the prefab path
            // "Item/DaddyWand", which matches the key the loop above registered.
            data.daddyWand = Resource("Item/DaddyWand");
            data.flashlight = Resource("Item/Flashlight");
            Resources.Register("Gamemodes/DaddysNightmare/DaddysNightmare_Data", data);
        }

        /// <summary>An item list entry: the prefab path Photon instantiates.</summary>
        static Item_Resources_Data Resource(string path)
        {
            var data = ScriptableObject.CreateInstance<Item_Resources_Data>();
            // Takes the text after the last slash: for "Gamemodes/DaddysNightmare/EvilBox" that is
            // "EvilBox". With no slash, LastIndexOf gives -1, so the start index is 0 and the
            // whole path is kept.
            data.name = data.itemName = path.Substring(path.LastIndexOf('/') + 1);
            data.prefabPath = path;
            return data;
        }

        /// <summary>An item prefab: the item with its PhotonView, rigidbody and colliders, its slots blank.</summary>
        static Item Item(string name, Type type)
        {
            var go = new GameObject(name);
            go.AddComponent<PhotonView>();
            go.AddComponent<Rigidbody>();
            Scenes.Child<BoxCollider>(go, "Colliders");
            // The type must derive from Item, or this cast throws InvalidCastException.
            var item = (Item)go.AddComponent(type);
            Prefabs.Slots(go, item);
            // Only the flashlight gets two materials on its light renderer.
            if (item is Flashlight flashlight)
            {
                flashlight.myFlashlight.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
            }
            return item;
        }

        /// <summary>The generator: its gas tank and the start button, whose press turns it on.</summary>
        static NightmareGenerator Generator()
        {
            var go = new GameObject("NightmareGenerator");
            go.AddComponent<PhotonView>();
            var generator = go.AddComponent<NightmareGenerator>();
            var button = Scenes.Child<InteractableButton>(go, "StartButton");
            button.gameObject.AddComponent<PhotonView>();
            Scenes.Child<HandTarget>(button.gameObject, "HandTarget");
            Prefabs.Slots(button.gameObject, button);
            // The generator's TurnOn listens on the button's press event, so pressing the start
            // button turns the generator on.
            button.onPressed.AddPersistentListener(generator.TurnOn);
            // The startButton field is set by name, which lets this code fill fields it cannot
            // assign directly.
            Scenes.Set(generator, "startButton", button);
            Prefabs.Slots(go, generator, "jiggleWiggle");
            return generator;
        }

        /// <summary>The evil box a green puke opens, with the Pentababy buff it gives.</summary>
        static EvilBox EvilBox()
        {
            var go = new GameObject("EvilBox");
            go.AddComponent<PhotonView>();
            var box = go.AddComponent<EvilBox>();
            Prefabs.Slots(go, box, "jiggle", "activatingJiggle");
            Scenes.Set(box, "pentaBabyBuff", Resources.Load<Buff>("Buffs/PentababyBuff"));
            return box;
        }

        /// <summary>The spawner: the prefabs it spawns, and per house room its generator, gas, evil box, brown drink and potion spawn points.</summary>
        static DaddysNightmareObjectSpawner Spawner()
        {
            var spawner = new GameObject("DaddysNightmareObjectSpawner").AddComponent<DaddysNightmareObjectSpawner>();
            Scenes.Set(spawner, "map", Resources.Load<Map_Data>("Map/TheHouse_Data"));
            Scenes.Set(spawner, "gasCanData", Resource("Item/GasCan"));
            Scenes.Set(spawner, "generatorData", Resource("Gamemodes/DaddysNightmare/NightmareGenerator"));
            Scenes.Set(spawner, "evilBoxData", Resource("Gamemodes/DaddysNightmare/EvilBox"));
            Scenes.Set(spawner, "brownDrinkData", Resource("Item/BrownDrink"));
            Scenes.Set(spawner, "potionData", Resource("Item/Potion"));
            // The spawner's own spawnRooms list is filled in place. It is read as a non-generic
            // IList because its element type is a non-public nested type.
            var rooms = (IList)Scenes.Get(spawner, "spawnRooms");
            Type roomType = typeof(DaddysNightmareObjectSpawner).GetNestedType("DaddysNightmareRoomSpawns", System.Reflection.BindingFlags.NonPublic);
            for (int i = 0; i < Data.HouseRooms.Length; i++)
            {
                // Rooms sit 10 units apart on x, so room 2's origin is (20, 0, 0).
                var at = new Vector3(i * 10, 0, 0);
                object room = Activator.CreateInstance(roomType);
                Scenes.Set(room, "RoomName", Data.HouseRooms[i]);
                // Three generator points start 3 units forward of the room and step +1 on x. For
                // room 1 they are at (10,0,3), (11,0,3) and (12,0,3).
                Scenes.Set(room, "GeneratorSpawns", Points(spawner.transform, "Generator", 3, at + Vector3.forward * 3));
                Scenes.Set(room, "GasSpawns", Points(spawner.transform, "Gas", 3, at - Vector3.forward * 3));
                // The room holds a single Transform here, so only the one point made is stored.
                Scenes.Set(room, "EvilBoxSpawn", Points(spawner.transform, "EvilBox", 1, at + Vector3.right * 4)[0]);
                Scenes.Set(room, "BrownDrinkSpawns", Points(spawner.transform, "BrownDrink", 1, at - Vector3.right * 4));
                Scenes.Set(room, "PotionSpawns", Points(spawner.transform, "Potion", 2, at + Vector3.up));
                rooms.Add(room);
            }
            return spawner;
        }

        /// <summary>Spawn points in a row from a room's position.</summary>
        static List<Transform> Points(Transform parent, string name, int count, Vector3 from)
        {
            var points = new List<Transform>();
            for (int i = 0; i < count; i++)
            {
                // Names such as "GeneratorSpawn0" repeat in every room, because the name holds
                // only the kind and index.
                var point = new GameObject(name + "Spawn" + i).transform;
                // Passing false keeps the point's local transform, so the localPosition set next
                // is relative to the spawner and not to the world.
                point.SetParent(parent, false);
                // Point i is placed i units to the right of the start position.
                point.localPosition = from + Vector3.right * i;
                points.Add(point);
            }
            return points;
        }
    }
}
