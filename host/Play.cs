// What playing a character loads: its remaining parts and skins, the HUD's heart game, the buffs by name, the special moves, the perk triggers (no art).
using System;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static class Play
    {
        /// <summary>The special moves a spec id picks, in the order of the list on the characters.</summary>
        public static readonly Type[] SpecialMoves = { typeof(DanceMove), typeof(Pushups) };

        /// <summary>Registers the buffs, the swimming vehicle, OG Daddy's vacuum and the special moves src loads from Resources by name.</summary>
        public static void Register()
        {
            var buffs = typeof(Buff).Assembly.GetTypes().Where(t => typeof(Buff).IsAssignableFrom(t) && !t.IsAbstract).ToDictionary(t => t, t => EngineLoop.Asset(() => Buff(t)));
            foreach (Buff buff in buffs.Values)
            {
                foreach (var f in buff.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    if (buffs.TryGetValue(f.FieldType, out Buff other) && f.GetValue(buff) as Buff == null)
                    {
                        f.SetValue(buff, other);
                    }
                }
                Resources.Register("Buffs/" + buff.GetType().Name, buff);
            }
            Resources.Register("Swimming/Swimming", EngineLoop.Asset(Swimming));
            Resources.Register("Item/Vacuum", EngineLoop.Asset(Vacuum));
            Resources.Register("Perks/Daddy/DaddySensesTrigger", EngineLoop.Asset(() =>
            {
                var go = new GameObject("DaddySensesTrigger");
                go.AddComponent<SphereCollider>().isTrigger = true;
                go.AddComponent<DaddySensesTrigger>();
                return go;
            }));
            foreach (Type move in SpecialMoves)
            {
                Resources.Register("SpecialMoves/" + move.Name, EngineLoop.Asset(() =>
                {
                    var m = (SpecialMove)new GameObject(move.Name).AddComponent(move);
                    m.AnimationName = move.Name;
                    return m;
                }));
            }
        }

        /// <summary>The swimming the underwater buff puts a character in: a vehicle with its seat, body and detection colliders, tagged as vehicles are.</summary>
        static GameObject Swimming()
        {
            var go = new GameObject("Swimming");
            go.tag = Vehicle.TAG_VEHICLE;
            go.AddComponent<PhotonView>();
            go.AddComponent<Rigidbody>();
            Scenes.Child<BoxCollider>(go, "Colliders");
            var swimming = go.AddComponent<Swimming>();
            Prefabs.Slots(go, swimming, "seat");
            swimming.OVERRIDEALL = swimming.OVERRIDEthirdPersonYPoint = swimming.centerOfMassOverride = null;
            return go;
        }

        /// <summary>OG Daddy's vacuum: the item (not baby food) with its battery, suck effect and zone (off until it runs), and the four power lights it glows.</summary>
        static GameObject Vacuum()
        {
            var vacuum = World.Item<Vacuum>(null, "Vacuum", Vector3.zero);
            vacuum.CanFeedToBaby = false;
            Prefabs.Slots(vacuum.gameObject, vacuum, "jiggler");
            vacuum.suckZoneTransform.gameObject.SetActive(false);
            for (int i = 0; i < vacuum.powerLights.powerLights.Length; i++)
            {
                var light = Scenes.Child<MeshRenderer>(vacuum.gameObject, "PowerLight" + i);
                light.material = new Material((Shader)null);
                vacuum.powerLights.powerLights[i] = new Vacuum.PowerLights.PowerLight { lightRenderer = light };
            }
            return vacuum.gameObject;
        }

        /// <summary>The player's HUD parts play reads: the daddy's heart restart game, closed until he passes out, and the first on-screen control prompt.</summary>
        public static void Hud(CharacterUI hud)
        {
            var game = Scenes.Child<HeartRestartGame>(hud.gameObject, "HeartRestartGame");
            game.gameObject.SetActive(false);
            game.gameObject.AddComponent<FIMSpace.Jiggling.FJiggling_Simple>();
            game.targetAreaImage = Scenes.Child<UnityEngine.UI.Image>(game.gameObject, "TargetArea");
            game.targetAreaTransform = game.targetAreaImage.gameObject.AddComponent<RectTransform>();
            game.targetAreaTransform.anchorMin = new Vector2(0, 0.45f);
            game.targetAreaTransform.anchorMax = new Vector2(1, 0.55f);
            game.lightningEffect = new ParticleSystemArray(new[] { Scenes.Child<ParticleSystem>(game.gameObject, "Lightning") });
            Prefabs.Slots(game.gameObject, game);
            hud.heartRestartGame = game;
            var control = Scenes.Child<OnScreenControl>(hud.onScreenControls.gameObject, "Control");
            Prefabs.Slots(control.gameObject, control, "sprite");
            hud.onScreenControls.onScreenControls.Add(control);
        }

        /// <summary>A buff as its prefab holds it: the icon with its countdown label, and the parts its code reads.</summary>
        static Buff Buff(Type type)
        {
            var go = new GameObject(type.Name);
            go.SetActive(false);
            var buff = (Buff)go.AddComponent(type);
            buff.buffName = type.Name;
            buff.myRect = go.AddComponent<RectTransform>();
            buff.icon = go.AddComponent<UnityEngine.UI.Image>();
            buff.text = Scenes.Child<TMPro.TextMeshProUGUI>(go, "Text");
            Prefabs.Slots(go, buff);
            return buff;
        }

        /// <summary>The parts of a character its play reads: the outline camera, the vitals over a detected baby,
        /// the buffs its code applies, the special moves, and the skins the menus offer, with their scripts (OG Daddy's with its vacuum).</summary>
        public static void Character(Character c)
        {
            var outline = Scenes.Child<Camera>(c.gameObject, "OutlineCamera").gameObject.AddComponent<WELVERENOutlineCamera>();
            Scenes.Set(outline, "character", c);
            Scenes.Set(c.cameras, "outlineCam", outline);
            Scenes.Set(c.detection, "detectionLayer", (LayerMask)~(1 << Layers.IgnoreRaycast | 1 << Layers.Overlay));
            c.transform.Find("Colliders").tag = StaticStrings.CHARACTERTAG;
            c.babyWorldUIPrfab = new GameObject("BabyWorldUI").AddComponent<BabyWorldUI>();
            c.babyWorldUIPrfab.rect = c.babyWorldUIPrfab.gameObject.AddComponent<RectTransform>();
            c.babyWorldUIPrfab.uiStats = new[] { Stat(c.babyWorldUIPrfab.transform, BabyLiquidUIStat.StatType.Health), Stat(c.babyWorldUIPrfab.transform, BabyLiquidUIStat.StatType.Sickness), Stat(c.babyWorldUIPrfab.transform, BabyLiquidUIStat.StatType.Energy) };
            c.fireBuff = Resources.Load<FireBuff>("Buffs/FireBuff");
            c.ragdoll.trippedBuff = Resources.Load<Buff>("Buffs/TrippedDebuff");
            c.specialMovesList = ScriptableObject.CreateInstance<Perk_List>();
            c.specialMovesList.perks = Array.ConvertAll(SpecialMoves, m =>
            {
                var perk = ScriptableObject.CreateInstance<Perk_Data>();
                perk.PerkName = m.Name;
                return perk;
            });
            bool baby = c.characterType == CharacterType.Baby;
            c.modelSwapper.skinList = baby ? Data.BabySkins() : Data.DaddySkins();
            var og = c.modelSwapper.skinList.skins[0].SkinPrefab;
            og.AddComponent(baby ? typeof(OGBaby) : typeof(OgDaddy));
            var tree = c.modelSwapper.skinList.skins[1].SkinPrefab;
            tree.AddComponent(baby ? typeof(TreeSkins) : typeof(TreeDaddy));
            Prefabs.Slots(tree, tree.GetComponent<SkinScript>());
            if (c is Daddy daddy)
            {
                daddy.passedOutDebuffPrefab = Resources.Load<PassedOutDebuff>("Buffs/PassedOutDebuff");
                og.GetComponent<OgDaddy>().vacuumm = Data.Item("Vacuum");
                Scenes.Set(tree.GetComponent<TreeDaddy>(), "treeFormBuff", Resources.Load<Buff>("Buffs/TreeBuff"));
                daddy.daddyWatch = Watch(c.transform);
            }
        }

        /// <summary>The daddy's watch: its baby monitor with the eight displays of a baby's health, temperature and sickness, and its chore monitor's four boxes (hidden until a chore fills one).</summary>
        static DaddyWatch Watch(Transform parent)
        {
            var watch = Scenes.Child<DaddyWatch>(parent.gameObject, "DaddyWatch");
            var monitor = Scenes.Child<BabyMonitor>(watch.gameObject, "BabyMonitor");
            monitor.babyDisplays = new BabyDisplay[8];
            for (int i = 0; i < monitor.babyDisplays.Length; i++)
            {
                var display = Scenes.Child<BabyDisplay>(monitor.gameObject, "BabyDisplay" + i);
                foreach (object part in new object[] { display, display.hp, display.temp, display.sick })
                {
                    Prefabs.Slots(display.gameObject, part);
                }
                monitor.babyDisplays[i] = display;
            }
            Scenes.Set(watch, "babyMonitor", monitor);
            var chores = Scenes.Child<ChoreMonitor>(watch.gameObject, "ChoreMonitor");
            chores.myWatch = watch;
            chores.choreBoxes = new ChoreMonitor.ChoreBox[4];
            for (int i = 0; i < chores.choreBoxes.Length; i++)
            {
                chores.choreBoxes[i] = new ChoreMonitor.ChoreBox();
                Prefabs.Slots(Scenes.Child<RectTransform>(chores.gameObject, "ChoreBox" + i).gameObject, chores.choreBoxes[i]);
                chores.choreBoxes[i].gameObject.SetActive(false);
            }
            return watch;
        }

        /// <summary>The nursery's trumpet and the house's shop: a tablet on the nursery's floor whose shop menu orders from the master item list and whose camera view shows the nursery's security camera, the kitchen's router plugged in for its wifi, the DadMart with its budget,
        /// and the delivery drone (its animation drops the box) over the porch floor.</summary>
        public static void House(Map map)
        {
            var tablet = World.Item<Tablet>(map.rooms[0], "Tablet", new Vector3(2, 0.5f, -2));
            Scenes.Set(tablet, "tabletHUD", TabletHud(tablet.transform));
            // Built after the rooms' occlusion, whose Update clears a room's viewers before the camera reports itself each frame.
            var cam = new GameObject("NurseryCam");
            cam.transform.SetParent(map.rooms[0].transform, false);
            cam.transform.localPosition = new Vector3(0, 2.5f, 4);
            cam.AddComponent<PhotonView>();
            cam.AddComponent<Animator>();
            Scenes.Child<Camera>(cam, "Camera");
            var security = cam.AddComponent<SecurityCamera>();
            Scenes.Set(security, "cameraName", "Nursery Cam");
            Scenes.Set(security, "death_FX", EngineLoop.Asset(() => new GameObject("CameraSparks")));
            var trumpet = World.Item<WindInstrument>(map.rooms[0], "Trumpet", new Vector3(-2, 0.5f, -2));
            trumpet.gameObject.AddComponent<Animator>();
            trumpet.holdPos = new GameObject("HoldPos").transform;
            trumpet.holdPos.SetParent(trumpet.transform, false);
            new GameObject("Spout").transform.SetParent(trumpet.holdPos, false);
            Scenes.Set(trumpet, "itemUniqueUIPrefab", EngineLoop.Asset(Notes));

            var outlet = World.Item<PowerOutlet_Interactable>(map.rooms[1], "Outlet", new Vector3(2, 0.5f, -2));
            Prefabs.Slots(outlet.gameObject, outlet, "plugHandTarget");
            var router = World.Item<Router>(map.rooms[1], "Router", new Vector3(2, 0.5f, -1.5f));
            Prefabs.Slots(router.gameObject, router);
            router.GetComponentInChildren<MeshRenderer>().material = new Material((Shader)null);
            var plug = World.Item<PowerPlug>(map.rooms[1], "RouterPlug", new Vector3(2, 0.5f, -1.8f));
            plug.transform.SetParent(router.transform, true);
            plug.myElectronic = router;
            Scenes.Set(plug, "outletOnStart", outlet);
            Scenes.Set(router, "powerPlug", plug);

            var mart = new GameObject("DadMart");
            var view = mart.AddComponent<PhotonView>();
            var shop = mart.AddComponent<DadMart>();
            view.ObservedComponents.Add(shop);
            Scenes.Set(shop, "phoView", view);
            var drone = new GameObject("DeliveryDrone");
            drone.transform.SetParent(mart.transform, false);
            drone.transform.position = new Vector3(0, 5, 20);
            var delivery = drone.AddComponent<DroneDelivery>();
            delivery.phoView = drone.AddComponent<PhotonView>();
            delivery.Drone = drone.AddComponent<Drone>();
            Scenes.Set(delivery, "anim", drone.AddComponent<Animator>());
            Prefabs.Slots(drone, delivery.Drone);
            Scenes.Set(delivery, "box_prefab", EngineLoop.Asset(() =>
            {
                var b = new GameObject("DeliveryBox");
                b.AddComponent<BoxCollider>();
                var deliveryBox = b.AddComponent<DeliveryBox>();
                Scenes.Set(deliveryBox, "rb", b.AddComponent<Rigidbody>());
                Prefabs.Slots(b, deliveryBox);
                return deliveryBox;
            }));
            Scenes.Set(shop, "deliveryDrone", delivery);
            var porch = Scenes.Child<BoxCollider>(mart, "Porch");
            porch.transform.position = new Vector3(0, 0, 20);
            porch.size = new Vector3(4, 0.1f, 4);
        }

        /// <summary>A wind instrument's note picker, as the HUD holds item meters: a button per note of the scale, shown while the instrument is played.</summary>
        static MusicNoteUI Notes()
        {
            var ui = new GameObject("MusicNoteUI").AddComponent<MusicNoteUI>();
            ui.gameObject.AddComponent<RectTransform>();
            ui.main = new GameObject("Main");
            ui.main.transform.SetParent(ui.transform, false);
            var buttons = (System.Collections.Generic.List<NoteButton>)Scenes.Get(ui, "noteButtons");
            foreach (string note in new[] { "C", "D", "E", "F", "G", "A", "B", "C2" })
            {
                var go = new GameObject(note + " Button");
                go.transform.SetParent(ui.main.transform, false);
                go.AddComponent<RectTransform>();
                var button = go.AddComponent<NoteButton>();
                button.image = go.AddComponent<UnityEngine.UI.Image>();
                Scenes.Set(button, "button", go.AddComponent<UnityEngine.UI.Button>());
                Scenes.Set(button, "noteUI", ui);
                Prefabs.Slots(go, button, "activeJiggle");
                button.SetNote(note);
                buttons.Add(button);
            }
            return ui;
        }

        /// <summary>The tablet's screen: a home menu whose Shop button opens the item order menu and whose Cameras button the security cameras' view, the no-wifi screen and the tablet's cursor.</summary>
        static TabletHUD TabletHud(Transform tablet)
        {
            var hud = Scenes.Child<TabletHUD>(tablet.gameObject, "TabletHUD");
            hud.gameObject.AddComponent<RectTransform>();
            Scenes.Set(hud, "canvas", hud.gameObject.AddComponent<Canvas>());
            var cursor = Scenes.Child<RectTransform>(hud.gameObject, "Cursor").gameObject.AddComponent<WELVERENCursor>();
            cursor.border = hud.GetComponent<RectTransform>();
            Scenes.Set(cursor, "isWorldCursor", true);
            Prefabs.Slots(cursor.gameObject, cursor, "tooltip");
            cursor.circleCursor.AddComponent<Animator>();
            Scenes.Set(hud, "cursor", cursor);
            Prefabs.Slots(hud.gameObject, hud);
            var home = MainUI.Menu<WELVERENMenu>(hud.transform, "Home");
            var shop = MainUI.Menu<WELVERENMenu>(hud.transform, "Shop");
            var cameras = MainUI.Menu<WELVERENMenu>(hud.transform, "Cameras");
            MainUI.Button(home.transform, "ShopButton", () => hud.OpenMenu(1));
            MainUI.Button(home.transform, "CamerasButton", () => hud.OpenMenu(2));
            Scenes.Set(hud, "menus", new[] { home, shop, cameras });
            Prefabs.Slots(cameras.gameObject, cameras.gameObject.AddComponent<SecurityCams>());
            Scenes.Set(hud, "homeMenu", home);
            var order = shop.gameObject.AddComponent<ItemOrder_Menu>();
            Prefabs.Slots(shop.gameObject, order);
            var button = Scenes.Child<ItemOrder_Button>(Scenes.Child<RectTransform>(shop.gameObject, "Items").gameObject, "ItemButton");
            // Bound to the template button, so each copy the menu makes orders with itself.
            var click = (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), button, ((Action<ItemOrder_Button>)Order).Method);
            Scenes.Set(button, "button", MainUI.Button(button.transform, "Button", click));
            Prefabs.Slots(button.gameObject, button);
            Scenes.Set(order, "prefab", button);
            return hud;
        }

        /// <summary>An item button's click as the inspector wires it: the order menu's OrderItem with that button.</summary>
        static void Order(ItemOrder_Button button) => button.GetComponentInParent<ItemOrder_Menu>().OrderItem(button);

        /// <summary>A liquid gauge for one stat: its image with the material it copies, its label.</summary>
        public static BabyLiquidUIStat Stat(Transform parent, BabyLiquidUIStat.StatType type)
        {
            var image = Scenes.Child<UnityEngine.UI.Image>(parent.gameObject, type.ToString());
            image.material = new Material((Shader)null);
            var stat = image.gameObject.AddComponent<BabyLiquidUIStat>();
            stat.statType = type;
            stat.IsWorldUI = true;
            stat.textmp = Scenes.Child<TMPro.TextMeshProUGUI>(image.gameObject, "Text");
            stat.healthAndTemperatureGradient = new Gradient();
            Scenes.Set(stat, "messagePosition", image.gameObject.AddComponent<RectTransform>());
            return stat;
        }
    }
}
