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
        /// <summary>The developer-mode map with the fire tester, whose 0 would clash with the test scene's character killer.</summary>
        public const string FireScene = "DeveloperMode_Fire";
        /// <summary>The developer-mode map with DevManager, whose Ctrl+0 would clash with the character killer's and the fire tester's 0.</summary>
        public const string DevManagerScene = "DeveloperMode_DevManager";

        public static void Register()
        {
            Resources.Register("Mobile\\MobileControls", EngineLoop.Asset(MobileControlsPrefab));
            SceneManager.RegisterScene(TestScene, Test);
            SceneManager.RegisterScene(RoomScene, Room);
            SceneManager.RegisterScene(MapScene, Map);
            SceneManager.RegisterScene(FireScene, FireMap);
            SceneManager.RegisterScene(DevManagerScene, DevManagerMap);
        }

        /// <summary>The developer-mode map the development room loads: DeveloperMode before the managers it lets spawn (its dev players, its game mode), the house map to play on.</summary>
        public static void Map()
        {
            new GameObject("DeveloperMode").AddComponent<DeveloperMode>();
            new GameObject("ManagersSpawner").AddComponent<ManagersSpawner>().managers = Boot.Managers;
            House.Build();
            NetworkMenus.Settings(Resources.Load<Map_Data>("Map/TheHouse_Data"), Resources.Load<GamemodeSettings_Data>("Gamemodes/Classic"));
            var scriptables = new GameObject("Scriptables").AddComponent<Scriptables>();
            scriptables.specialCameraEffectData = ScriptableObject.CreateInstance<SpecialCameraEffectData>();
            scriptables.item_Data = Data.Items();
        }

        /// <summary>The developer-mode map with the fire tester: its fire and the heat zone each fire gets.</summary>
        public static void FireMap()
        {
            Map();
            var fire = new GameObject("FireSystem").AddComponent<FireSystem>();
            fire.fire = Scenes.Child<ParticleSystem>(fire.gameObject, "Fire");
            fire.fireZonePrefab = EngineLoop.Asset(() => World.Zone<TemperatureZone>(null, "FireZone", Vector3.zero));
        }

        /// <summary>The developer-mode map with DevManager: its attenuation tester is a sound tester, which shows its distance to player one's camera.</summary>
        public static void DevManagerMap()
        {
            Map();
            Scenes.Set(new GameObject("DevManager").AddComponent<DevManager>(), "attenuationTester", EngineLoop.Asset(() => new GameObject("AttenuationTester").AddComponent<SoundTestObject>().gameObject));
        }

        /// <summary>The developer-mode map with a camera holding the screenshot tool, the UI camera, the debug panels and network debuggers, the character killer, the touch-layout editor's spawner, the item browser and the platform-gated hints.</summary>
        public static void Test()
        {
            Map();
            var cam = new GameObject("ScreenshotCamera");
            cam.AddComponent<Camera>();
            cam.AddComponent<Screenshot>().screenShotName = "DevShot";
            new GameObject("GUIFPS").AddComponent<GUIFPS>();
            new GameObject("SoundTestObject").AddComponent<SoundTestObject>();
            new GameObject("CharacterKiller").AddComponent<CharacterKiller>();
            new GameObject("SpawnMobileControlsTest").AddComponent<SpawnMobileControlsTest>();
            var uiCam = new GameObject("UICamera");
            uiCam.AddComponent<Camera>();
            uiCam.AddComponent<UICamera>();
            new GameObject("DebugRoomProperties").AddComponent<DebugRoomProperties>();
            new GameObject("PhotonPlayerProperties").AddComponent<PhotonPlayerProperties>();
            new GameObject("QuickTestHelp").AddComponent<QuickTestHelp>();
            new GameObject("NetworkTestMover", typeof(Rigidbody)).AddComponent<NetworkTestMover>();
            var viewer = new GameObject("ItemViewer").AddComponent<ItemViewer>();
            viewer.itemSpawnPoint = Rect(viewer.gameObject, "SpawnPoint", Vector2.zero, Vector2.zero);
            viewer.orbitTransform = Rect(viewer.gameObject, "Orbit", Vector2.zero, Vector2.zero);
            viewer.zController = Rect(viewer.gameObject, "Zoom", Vector2.zero, Vector2.zero);

            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            Scenes.Child<StayingAlive>(canvas, "Heartbeat");
            // The item browser: its list (a hidden row that the rows are copied from), and the chosen item's details.
            var items = Scenes.Child<ItemDadabase>(canvas, "ItemDadabase");
            items.itemList = Rect(items.gameObject, "ItemList", Vector2.zero, Vector2.one).gameObject;
            items.itemListParent = items.itemList.transform;
            var row = Scenes.Child<ItemDadabase_ItemElement>(items.itemList, "ItemElement");
            row.itemName = Scenes.Child<TextMeshProUGUI>(row.gameObject, "Name");
            row.gameObject.AddComponent<Button>().onClick.AddPersistentListener(row.OpenItemDetail);
            items.itemElementPrefab = row;
            row.gameObject.SetActive(false);
            items.itemDetail = Inactive(items.gameObject, "ItemDetail");
            items.itemName = Scenes.Child<TextMeshProUGUI>(items.itemDetail, "ItemName");
            items.healthValue = Scenes.Child<TextMeshProUGUI>(items.itemDetail, "Health");
            items.sicknessValue = Scenes.Child<TextMeshProUGUI>(items.itemDetail, "Sickness");
            items.energyValue = Scenes.Child<TextMeshProUGUI>(items.itemDetail, "Energy");
            Scenes.Child<MobileOnly>(canvas, "MobileOnlyHint");
            Scenes.Set(Scenes.Child<DisableOnPlatforms>(canvas, "HiddenOnPC"), "PC", true);
            Scenes.Set(Scenes.Child<DisableOnPlatforms>(canvas, "HiddenOnXbox"), "Xbox", true);
            Scenes.Child<DisableNotMobile>(canvas, "NotMobileHint");
        }

        /// <summary>DevelopmentRoom with the characters it spawns (its spawn point kept with it) and the developer-mode map it loads, the older DevRoom spawner, and the dev lobby panel that keeps the dev room code and the bot counts.</summary>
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
            var devRoom = new GameObject("DevRoom", typeof(PhotonView)).AddComponent<DevRoom>();
            devRoom.playerPrefabs = new[] { prefabs.baby.gameObject, prefabs.daddy.gameObject };
            devRoom.spawnPos = spawn.transform;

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
            // The bot counts, the baby's start item and the button that reads the counts.
            helper.bobbies = Scenes.Child<InputField>(view.gameObject, "Babies");
            helper.daddos = Scenes.Child<InputField>(view.gameObject, "Daddies");
            helper.bobyItems = System.Array.ConvertAll(Data.ItemNames, n => Resources.Load<GameObject>("Item/" + n));
            helper.babyStartItem = Scenes.Child<Dropdown>(view.gameObject, "StartItem");
            helper.babyStartItem.options.AddRange(System.Array.ConvertAll(Data.ItemNames, n => new Dropdown.OptionData(n)));
            Scenes.Child<Button>(view.gameObject, "SpawnBots").onClick.AddPersistentListener(helper.SpawnBois);
            var lobby = Scenes.Child<DevLobbyButton>(canvas, "DevLobbyButton");
            lobby.myButt = lobby.gameObject.AddComponent<Button>();
            lobby.myText = Scenes.Child<Text>(lobby.gameObject, "Text");
        }

        /// <summary>The developer console a character carries: its field runs the typed command for that character, above its last commands.</summary>
        public static void Console(Character player)
        {
            var console = Scenes.Child<WELVEREN.Console>(player.gameObject, "Console");
            console.myPlayer = player;
            console.consoleField = Scenes.Child<InputField>(console.gameObject, "ConsoleField");
            console.previousCommandsText = Scenes.Child<Text>(console.gameObject, "History");
            console.consoleField.onEndEdit.AddPersistentListener(console.Command);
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
            // A touch pressed on an editable element grabs it for editing; letting go drops it.
            foreach (var element in editable)
            {
                var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
                down.callback.AddPersistentListener(controls.SetEditTarget, element);
                var up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
                up.callback.AddPersistentListener(controls.ClearTarget);
                element.gameObject.AddComponent<EventTrigger>().triggers.AddRange(new[] { down, up });
            }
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
