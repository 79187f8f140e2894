// The developer tools: the mobile controls prefab (Resources "Mobile\MobileControls") and the project's test scenes (the developer-mode scene, the development-room scene).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Pun;
using Rewired.ComponentControls;
using WELVEREN;

namespace Host
{
    public static class DevTools
    {
        /// <summary>The test scene a developer plays from: offline "Local" room, dev players, debug tools.</summary>
        public const string TestScene = "DeveloperMode_Test";
        /// <summary>The scene that joins the fixed development room and loads the developer-mode map.</summary>
        public const string RoomScene = "DevelopmentRoom";
        /// <summary>The developer-mode map without the test scene's debug keys (its 9/0 would clash with the room's bot keys).</summary>
        public const string MapScene = "DeveloperMode_Map";

        public static void Register()
        {
            Resources.Register("Mobile\\MobileControls", EngineLoop.Asset(MobileControlsPrefab));
            SceneManager.RegisterScene(TestScene, Test);
            SceneManager.RegisterScene(RoomScene, Room);
            SceneManager.RegisterScene(MapScene, Map);
        }

        /// <summary>The developer-mode map the development room loads: DeveloperMode before the managers it lets spawn (its dev players, its game mode), the house map to play on.</summary>
        public static void Map()
        {
            new GameObject("DeveloperMode").AddComponent<DeveloperMode>();
            new GameObject("ManagersSpawner").AddComponent<ManagersSpawner>().managers = Boot.Managers;
            House.Build();
            NetworkMenus.Settings(Resources.Load<Map_Data>("Map/TheHouse_Data"), Resources.Load<GamemodeSettings_Data>("Gamemodes/Classic"));
            new GameObject("Scriptables").AddComponent<Scriptables>().specialCameraEffectData = ScriptableObject.CreateInstance<SpecialCameraEffectData>();
        }

        /// <summary>The developer-mode map with a camera holding the screenshot tool, the debug panels, the character killer and the platform-gated hints.</summary>
        public static void Test()
        {
            Map();
            var cam = new GameObject("ScreenshotCamera");
            cam.AddComponent<Camera>();
            cam.AddComponent<Screenshot>().screenShotName = "DevShot";
            new GameObject("GUIFPS").AddComponent<GUIFPS>();
            var sound = new GameObject("SoundTestObject").AddComponent<SoundTestObject>();
            Scenes.Set(sound, "toTest", Data.SoundToTest);
            Scenes.Set(sound, "loopSound", true);
            new GameObject("CharacterKiller").AddComponent<CharacterKiller>();

            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            Scenes.Child<MobileOnly>(canvas, "MobileOnlyHint");
            Scenes.Set(Scenes.Child<DisableOnPlatforms>(canvas, "HiddenOnPC"), "PC", true);
            Scenes.Set(Scenes.Child<DisableOnPlatforms>(canvas, "HiddenOnXbox"), "Xbox", true);
            Scenes.Child<DisableNotMobile>(canvas, "NotMobileHint");
        }

        /// <summary>DevelopmentRoom with the characters it spawns (its spawn point kept with it) and the developer-mode map it loads, and the dev lobby panel that keeps the dev room code.</summary>
        public static void Room()
        {
            var room = new GameObject("DevelopmentRoom");
            room.AddComponent<PhotonView>();
            var dev = room.AddComponent<DevelopmentRoom>();
            Scenes.Set(dev, "sceneToLoad", MapScene);
            var prefabs = Boot.Managers.GetComponent<GamePrefabs>();
            Scenes.Set(dev, "baby_prefab", prefabs.baby);
            Scenes.Set(dev, "daddy_prefab", prefabs.daddy);
            foreach (var (field, value) in new[] { ("BabySkin", "OG Baby"), ("DaddySkin", "OG Daddy"), ("BabyHatName", "No Hat"), ("DaddyHatName", "No Hat"), ("BabyGlassesName", "No Glasses"), ("DaddyGlassesName", "No Glasses") })
            {
                Scenes.Set(dev, field, value);
            }
            var spawn = new GameObject("SpawnPosition");
            spawn.transform.SetParent(room.transform, false);
            Scenes.Set(dev, "spawnPosition", spawn.transform);

            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            var code = Scenes.Child<TMP_InputField>(canvas, "DevRoomCode");
            var pref = code.gameObject.AddComponent<InputFieldPlayerPref>();
            pref.inputField = code;
            var view = Scenes.Child<PhotonView>(canvas, "DevRoomHelper");
            var helper = view.gameObject.AddComponent<DevRoomHelper>();
            helper.phoView = view;
            helper.viewId = 900;
            code.onEndEdit.AddPersistentListener(pref.SaveDevRoomCode);
            code.onEndEdit.AddPersistentListener(helper.SetDevRoomCode);
            var lobby = Scenes.Child<DevLobbyButton>(canvas, "DevLobbyButton");
            lobby.myButt = lobby.gameObject.AddComponent<Button>();
            lobby.myText = Scenes.Child<Text>(lobby.gameObject, "Text");
        }

        /// <summary>The touch controls: joystick and look zones, the action buttons (each holding its Rewired action), the inventory, and the edit-mode panel.</summary>
        static GameObject MobileControlsPrefab()
        {
            var root = new GameObject("MobileControls", typeof(RectTransform));
            ((RectTransform)root.transform).sizeDelta = new Vector2(1920, 1080);
            var controls = root.AddComponent<MobileControls>();
            Scenes.Set(controls, "canvas", root.AddComponent<Canvas>());
            Scenes.Set(controls, "icons", ScriptableObject.CreateInstance<MobileControlIcons>());

            var main = Rect(root, "MainControls", Vector2.zero, Vector2.one);
            Scenes.Set(controls, "mainControls", main.gameObject);
            var joystickZone = Rect(main.gameObject, "JoystickZone", Vector2.zero, new Vector2(0.5f, 1));
            var lookZone = Rect(main.gameObject, "LookZone", new Vector2(0.5f, 0), Vector2.one);
            Scenes.Set(controls, "joystickZone", joystickZone);
            Scenes.Set(controls, "lookZone", lookZone);
            var joystick = Rect(main.gameObject, "Joystick", Vector2.zero, Vector2.zero, new Vector2(300, 300));
            Scenes.Set(controls, "joystick", joystick.gameObject.AddComponent<TouchJoystick>());

            var buttons = Rect(root, "MainButtons", Vector2.zero, Vector2.one);
            Scenes.Set(controls, "mainButtons", buttons.gameObject);
            var right = new List<RectTransform>();
            TouchButton Touch(string field, string name, string action, float x, float y)
            {
                var rect = Rect(buttons.gameObject, name, Vector2.right, Vector2.right, new Vector2(-x, y));
                rect.gameObject.AddComponent<Image>();
                var touch = rect.gameObject.AddComponent<TouchButton>();
                touch.targetAction = action;
                if (field != null) Scenes.Set(controls, field, touch);
                right.Add(rect);
                return touch;
            }
            Touch("interact", "Interact", "Interact", 200, 400);
            var use = Touch("useButton", "Use", "ObjectAction", 400, 200);
            Scenes.Set(controls, "useItemImage", Scenes.Child<Image>(use.gameObject, "Icon"));
            Touch("throwButton", "Throw", "Throw", 200, 200);
            Touch("dropButton", "Drop", "Drop", 400, 400);
            Touch("confirmDropButton", "ConfirmDrop", "Drop", 300, 300).gameObject.SetActive(false);
            Touch("cancelDropButton", "CancelDrop", "Interact", 500, 300).gameObject.SetActive(false);
            Touch(null, "Jump", "Jump", 200, 600);
            var stance = Touch(null, "Crouch", "Crouch", 400, 600);
            Scenes.Set(controls, "stanceControlImage", stance.GetComponent<Image>());

            var inventory = Rect(root, "Inventory", new Vector2(0.5f, 0), new Vector2(0.5f, 0), new Vector2(0, 100));
            inventory.gameObject.SetActive(false);
            var inventoryUI = inventory.gameObject.AddComponent<InventoryUI>();
            Scenes.Set(inventoryUI, "itemText", Scenes.Child<TextMeshProUGUI>(inventory.gameObject, "ItemText"));
            Scenes.Set(controls, "inventoryUI", inventoryUI);
            var slots = new InventorySlotUI[2];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = Scenes.Child<InventorySlotUI>(inventory.gameObject, "Slot" + (i + 1));
                slots[i].itemName = Scenes.Child<TextMeshProUGUI>(slots[i].gameObject, "ItemName");
                slots[i].iconImage = Scenes.Child<Image>(slots[i].gameObject, "Icon");
            }
            Scenes.Set(controls, "inventorySlots", slots);

            Scenes.Set(controls, "heartGame", Inactive(root, "HeartGame"));
            Scenes.Set(controls, "spectating", Inactive(root, "Spectating"));
            Scenes.Set(controls, "beginSpectating", Inactive(root, "BeginSpectating"));

            // The edit-mode panel: its own copies of the zones, the selected element's name and scale, and the layout buttons.
            var edit = Rect(root, "EditMode", Vector2.zero, Vector2.one);
            edit.gameObject.SetActive(false);
            Scenes.Set(controls, "editJoystickZone", Rect(edit.gameObject, "EditJoystickZone", Vector2.zero, new Vector2(0.5f, 1)));
            Scenes.Set(controls, "editLookZone", Rect(edit.gameObject, "EditLookZone", new Vector2(0.5f, 0), Vector2.one));
            var joystickEdit = Scenes.Child<Image>(edit.gameObject, "JoystickEditButton");
            joystickEdit.gameObject.SetActive(false);
            Scenes.Set(controls, "joystickEditButton", joystickEdit);
            Scenes.Set(controls, "toScaleName", Scenes.Child<TextMeshProUGUI>(edit.gameObject, "ToScaleName"));
            Scenes.Set(controls, "scalingSlider", Slider(edit.gameObject, "Scale", 0.5f, 2f, 1f));
            Scenes.Set(controls, "lookSensitivity", Slider(edit.gameObject, "LookSensitivity", 0f, 100f, 50f));
            Scenes.Set(controls, "flipControlsToggle", Scenes.Child<ToggleButton>(edit.gameObject, "FlipToggle"));
            Scenes.Set(controls, "lockJoystick", Scenes.Child<ToggleButton>(edit.gameObject, "LockJoystick"));
            MainUI.Button(edit, "Flip", controls.FlipControls);
            MainUI.Button(edit, "RestoreDefaults", controls.RestoreDefaults);
            MainUI.Button(edit, "Save", controls.SaveControlsAndExit);
            MainUI.Button(edit, "Exit", controls.ExitWithoutSaving);

            Scenes.Set(controls, "toDisableInEditMode", new[] { joystickZone.gameObject, lookZone.gameObject });
            Scenes.Set(controls, "toEnableInEditMode", new[] { edit.gameObject });
            Scenes.Set(controls, "leftSideElements", new[] { joystick });
            Scenes.Set(controls, "rightSideElements", right.ToArray());
            var editable = new List<RectTransform> { joystick };
            editable.AddRange(right);
            Scenes.Set(controls, "editableElements", editable);
            return root;
        }

        /// <summary>A UI rect under its parent, anchored as given.</summary>
        static RectTransform Rect(GameObject parent, string name, Vector2 anchorMin, Vector2 anchorMax, Vector2 position = default)
        {
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent.transform, false);
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.anchoredPosition = position;
            if (anchorMin != anchorMax) rect.sizeDelta = Vector2.zero;
            return rect;
        }

        static GameObject Inactive(GameObject parent, string name)
        {
            var go = Rect(parent, name, Vector2.zero, Vector2.one).gameObject;
            go.SetActive(false);
            return go;
        }

        static WELVERENSlider Slider(GameObject parent, string name, float min, float max, float value)
        {
            var go = Rect(parent, name, Vector2.zero, Vector2.zero).gameObject;
            var slider = Scenes.Child<Slider>(go, "Slider");
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = value;
            var w = go.AddComponent<WELVERENSlider>();
            Scenes.Set(w, "p_slider", slider);
            Scenes.Set(w, "title", Scenes.Child<TextMeshProUGUI>(go, "Title"));
            return w;
        }
    }
}
