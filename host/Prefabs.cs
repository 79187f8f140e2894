// The prefabs a match loads: the game modes, the fire pool, the characters and cribs GamePrefabs hands on, the HUDs and the spectator (no art).
using System;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using WELVEREN;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Builds every prefab in code from bare GameObjects and the game's components, so no asset
    /// files are needed. Register binds Resources paths to builders handed to EngineLoop.Asset, and
    /// AddManagers wires the character and crib prefabs onto the managers object. Slots, used
    /// throughout, fills whatever serialized references are still empty with blank named children.
    /// Each builder therefore sets its hand-made references before calling Slots, because Slots
    /// leaves non-null fields as they are.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>Registers the prefabs src loads from Resources by path.</summary>
        public static void Register()
        {
            // Each game mode is a Networked prefab: a GameObject whose PhotonView observes the
            // mode component, so Photon can instantiate and sync it.
            Resources.Register("Resources/Gamemode/Classic", Networked<Classic_Gamemode>("Classic"));
            Resources.Register("Resources/Gamemode/PointParty", Networked<Mayhem_Gamemode>("PointParty"));
            Resources.Register("Resources/Gamemode/DaddysNightmare", Networked<DaddysNightmare>("DaddysNightmare"));
            // The networked pool object passes through World.FirePool before it is registered
            // under its path.
            Resources.Register("FIRE_POOL", World.FirePool(Networked<FirePool>("FIRE_POOL")));
            // Hud is passed as a method group, so the HUD is built by whatever EngineLoop.Asset
            // does with the builder, not here.
            Resources.Register("HUD/PlayerHUD/PlayerHUD", EngineLoop.Asset(Hud));
            SocialMenus.RegisterAssets(Data.BabySkins(), Data.DaddySkins());
            Resources.Register("Spectator", EngineLoop.Asset(Spectator));
            Resources.Register("HUD/SpectatorHUD", EngineLoop.Asset(SpectatorHud));
            Resources.Register("HUD/PointPopup/PointPopup", EngineLoop.Asset(() => Part<PointPopup>("PointPopup")));
            Resources.Register("HUD/DamagePopup/DamagePopup", EngineLoop.Asset(() => World.DamagePopup(Part<DamagePopup>("DamagePopup"))));
            // Registers four blank post-processing profiles, PPFX/Player0 to PPFX/Player3, each a
            // fresh instance.
            for (int i = 0; i < 4; i++)
            {
                Resources.Register("PPFX/Player" + i, ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>());
            }
        }

        /// <summary>The match's managers on the managers prefab: player properties, the game prefabs.</summary>
        public static void AddManagers(GameObject managers)
        {
            managers.AddComponent<NetworkPlayers>();
            var prefabs = managers.AddComponent<GamePrefabs>();
            // The character prefabs come from Character, which takes the type tag so one builder
            // serves both the baby and the daddy.
            prefabs.baby = Character<Baby>("Baby", CharacterType.Baby);
            prefabs.daddy = Character<Daddy>("Daddy", CharacterType.Daddy);
            prefabs.cribPrefab = Crib();
            prefabs.playerDisplay = SocialMenus.Display();
        }

        /// <summary>The player's HUD: its canvases, messages, inventories, the TAB scoreboard, the pause menu, the time left and the points to win.</summary>
        static CharacterUI Hud()
        {
            var hud = new GameObject("PlayerHUD").AddComponent<CharacterUI>();
            hud.gameObject.AddComponent<Canvas>();
            var scaler = hud.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
            // Scenes.Set writes private fields by reflection, searching base types and throwing
            // MissingFieldException on a wrong name. The HUD and the WELVEREN scaler share this
            // one CanvasScaler.
            Scenes.Set(hud.gameObject.AddComponent<WELVERENCanvasScaler>(), "scaler", scaler);
            Scenes.Set(hud, "hudCanvasScaler", scaler);
            hud.pingDisplay = NetworkMenus.Ping(hud.transform);
            // SetParent with worldPositionStays false keeps the child's local transform unchanged
            // under the HUD.
            hud.babyStuff = new GameObject("BabyStuff").transform;
            hud.babyStuff.SetParent(hud.transform, false);
            hud.daddyStuff = new GameObject("DaddyStuff").transform;
            hud.daddyStuff.SetParent(hud.transform, false);
            hud.babyInventory = Inventory(hud.babyStuff, "BabyInventory");
            hud.dadInventoryUI = Inventory(hud.daddyStuff, "DadInventory");
            // Fields named here get their own component type and have their own slots filled
            // recursively. Other fields are filled only when their type is a Unity, TMPro or
            // GameObject type.
            Slots(hud.gameObject, hud, "crowdControlUI", "bigMessageText", "smallMessageText", "buffHUD", "breakFreeMiniGame", "onScreenControls");
            // Recursion passes no names, so the nested parts' game-typed fields ("control",
            // "controlSprite") need these second calls. Slots skips fields already set, so only
            // the still-empty ones change.
            Slots(hud.crowdControlUI.gameObject, hud.crowdControlUI, "control");
            Slots(hud.breakFreeMiniGame.gameObject, hud.breakFreeMiniGame, "controlSprite");
            // A second OnScreenControls with showDetectionControls set true sits beside the HUD's
            // own onScreenControls.
            var detectionControls = Scenes.Child<OnScreenControls>(hud.gameObject, "DetectionControls");
            Slots(detectionControls.gameObject, detectionControls);
            Scenes.Set(detectionControls, "showDetectionControls", true);
            // Both control sets get a back-reference to the HUD and one prompt each, added to
            // their own list.
            foreach (var controls in new[] { hud.onScreenControls, detectionControls })
            {
                Scenes.Set(controls, "myCharacterUI", hud);
                var prompt = Scenes.Child<OnScreenControl>(controls.gameObject, "OnScreenControl");
                Slots(prompt.gameObject, prompt, "sprite");
                controls.onScreenControls.Add(prompt);
            }

            // The TAB scoreboard is a panel manager holding the single TabMenu panel.
            hud.TabMenu_Panels = MainUI.Menu<Michsky.UI.Zone.MainPanelManager>(hud.transform, "TabMenu_Panels");
            var tab = MainUI.Menu<TabMenu>(hud.TabMenu_Panels.transform, "TabMenu");
            hud.TabMenu_Panels.panels.Add(tab);
            Scenes.Set(hud, "tabMenu", tab);
            var slot = Scenes.Child<MayhemTabPlayerSlot>(tab.gameObject, "PlayerSlot");
            Slots(slot.gameObject, slot);
            Scenes.Set(tab, "player_prefab", slot);
            Scenes.Set(tab, "cursor", Cursor(tab.transform));
            // player_prefab and cursor were set above, so this pass fills only the tab's remaining
            // empty slots.
            Slots(tab.gameObject, tab);

            Scenes.Set(hud, "pauseMenu", Pause(hud.transform));
            var time = Scenes.Child<GameTimeRemainingTMP>(hud.gameObject, "TimeRemaining");
            Slots(time.gameObject, time);
            var points = Scenes.Child<PointsToWinDisplay>(hud.gameObject, "PointsToWin");
            Slots(points.gameObject, points);
            // Keeps the health stat returned by Play.Stat off world space, so it draws as screen
            // UI.
            Play.Stat(hud.babyStuff, BabyLiquidUIStat.StatType.Health).IsWorldUI = false;
            Play.Hud(hud);
            return hud;
        }

        /// <summary>The pause menu: its panels with their buttons (the third the gamepad controls), its cursor, and the first panel's quit button with its prompt.</summary>
        static Pause_Menu Pause(Transform parent)
        {
            var pause = Scenes.Child<Pause_Menu>(parent.gameObject, "Pause_Menu");
            var panels = MainUI.Menu<Michsky.UI.Zone.MainPanelManager>(pause.transform, "PausePanels");
            // Panels 0 and 1 are plain menus and panel 2 is the gamepad settings. Each panel gets
            // a button added in the same iteration, so panels[i] and panel_buttons[i] stay
            // index-aligned.
            for (int i = 0; i < 3; i++)
            {
                var panel = i < 2 ? MainUI.Menu<WELVERENMenu>(panels.transform, "Panel" + i) : SettingsMenus.Gamepad(panels.transform);
                panels.panels.Add(panel);
                panels.panel_buttons.Add(MainUI.Button(panels.transform, "PanelButton" + i).gameObject);
            }
            Scenes.Set(pause, "panelManager", panels);
            Scenes.Set(pause, "cursor", Cursor(pause.transform));
            // The quit button sits on panel 0, and its click calls PromptQuit through a persistent
            // listener.
            var quit = MainUI.Button(panels.panels[0].transform, "Quit").gameObject.AddComponent<Quit_button>();
            quit.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(quit.PromptQuit);
            Scenes.Set(quit, "prompt", MainUI.PromptMenu<WELVERENPromptMenu>(pause.transform, "QuitPrompt"));
            Scenes.Set(quit, "mainPanel", panels);
            return pause;
        }

        /// <summary>A HUD prefab of one part whose slots are blank children.</summary>
        static T Part<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            // The RectTransform is added before T so the part is laid out as UI; in Unity it
            // replaces the plain Transform.
            go.AddComponent<RectTransform>();
            var part = go.AddComponent<T>();
            Slots(part.gameObject, part);
            return part;
        }

        /// <summary>The free camera a player flies after death: its body, controls, cameras and phone holder.</summary>
        static Spectator Spectator()
        {
            var spectator = new GameObject("Spectator").AddComponent<Spectator>();
            // "controls" and "hBAO" are game types, so they are created and filled recursively.
            // The "cam" field read next is filled by this pass.
            Slots(spectator.gameObject, spectator, "controls", "hBAO");
            ((Camera)Scenes.Get(spectator, "cam")).gameObject.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
            return spectator;
        }

        /// <summary>The spectator's HUD: its canvas, the spectated player's name, the controls and the pause menu.</summary>
        static SpectatorHUD SpectatorHud()
        {
            var hud = new GameObject("SpectatorHUD").AddComponent<SpectatorHUD>();
            Slots(hud.gameObject, hud);
            // An empty array, so the spectator HUD has no control sprites to show.
            Scenes.Set(hud, "controls", new GameControlSprite[0]);
            Scenes.Set(hud, "pauseMenu", Pause(hud.transform));
            var time = Scenes.Child<GameTimeRemainingTMP>(hud.gameObject, "TimeRemaining");
            Slots(time.gameObject, time);
            var points = Scenes.Child<PointsToWinDisplay>(hud.gameObject, "PointsToWin");
            Slots(points.gameObject, points);
            return hud;
        }

        /// <summary>A gamepad inventory of four slots with their images.</summary>
        static DpadInventoryUI Inventory(Transform parent, string name)
        {
            var inventory = Scenes.Child<DpadInventoryUI>(parent.gameObject, name);
            // Four slots, each a background image "SlotN" and an item image "ItemN". The array is
            // set before Slots so that pass does not replace it.
            var slots = new DpadInventoryUI.ItemSlot[4];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = new DpadInventoryUI.ItemSlot { background = Scenes.Child<UnityEngine.UI.Image>(inventory.gameObject, "Slot" + i), itemSlot = Scenes.Child<UnityEngine.UI.Image>(inventory.gameObject, "Item" + i) };
            }
            Scenes.Set(inventory, "slots", slots);
            Slots(inventory.gameObject, inventory);
            return inventory;
        }

        /// <summary>A menu cursor, inactive until a member uses it, with its label, tooltip and border.</summary>
        static WELVERENCursor Cursor(Transform parent)
        {
            var cursor = new GameObject("Cursor");
            // The cursor is made inactive before its component is added, so the component stays
            // dormant until something activates the cursor.
            cursor.SetActive(false);
            cursor.transform.SetParent(parent, false);
            var c = cursor.AddComponent<WELVERENCursor>();
            c.circleCursor = new GameObject("Circle");
            c.circleCursor.transform.SetParent(cursor.transform, false);
            // "tooltip" is filled as a game part, and circleCursor, set above, is skipped.
            Slots(cursor, c, "tooltip");
            return c;
        }

        /// <summary>A prefab Photon instantiates: a PhotonView observing the component.</summary>
        static GameObject Networked<T>(string name) where T : Component => EngineLoop.Asset(() =>
        {
            var go = new GameObject(name);
            var view = go.AddComponent<PhotonView>();
            // Observing T makes Photon serialize that component through the view.
            view.ObservedComponents.Add(go.AddComponent<T>());
            return go;
        });

        /// <summary>The crib a baby spawns in, with its spawn point.</summary>
        static CribSpawn Crib() => EngineLoop.Asset(() =>
        {
            var crib = new GameObject("Crib").AddComponent<CribSpawn>();
            crib.spawnPosition = new GameObject("SpawnPosition").transform;
            crib.spawnPosition.SetParent(crib.transform, false);
            // The spawn point sits 0.5 units above the crib's origin in local space.
            crib.spawnPosition.localPosition = new Vector3(0, 0.5f, 0);
            return crib;
        });

        /// <summary>A baby or daddy, inactive until spawned: the character, its colliders, IK with the model swapper, the parts its code reads and its developer console.</summary>
        static T Character<T>(string name, CharacterType type) where T : Character => EngineLoop.Asset(() =>
        {
            var go = new GameObject(name);
            // Inactive from the start, so none of the added components run while the prefab is
            // being wired.
            go.SetActive(false);
            // Only SyncCharacter is added to the root view's observed list, at 213. Commands use
            // their own child view, set up at 207.
            go.AddComponent<PhotonView>();
            go.AddComponent<Rigidbody>();
            Scenes.Child<CapsuleCollider>(go, "Colliders");
            var c = go.AddComponent<T>();
            c.characterType = type;
            // The AI component is chosen from the type tag and disabled along with its
            // NavMeshAgent, so it is off unless enabled elsewhere.
            c.myAI = (AICharacter)go.AddComponent(type == CharacterType.Baby ? typeof(AIBaby) : typeof(AIDaddy));
            c.myAI.enabled = false;
            c.myAI.myCharacter = c;
            c.myAI.agent = go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            c.myAI.agent.enabled = false;
            c.commandsView = Scenes.Child<PhotonView>(go, "Commands");
            var controlsSync = c.commandsView.gameObject.AddComponent<ControlsSync>();
            controlsSync.myCharacter = c;
            c.commandsView.ObservedComponents.Add(controlsSync);
            var sync = go.AddComponent<SyncCharacter>();
            sync.rb = go.GetComponent<Rigidbody>();
            go.GetComponent<PhotonView>().ObservedComponents.Add(sync);
            c.crowdControl = go.AddComponent<CrowdControl>();
            c.buffManager = go.AddComponent<BuffManager>();
            // The IK child carries the hand targets, its own PhotonView and Animator, and the
            // ModelSwapper that the character references.
            var ik = Scenes.Child<IKController>(go, "IK");
            ik.commonHandTargets = ik.gameObject.AddComponent<CommonHandTargets>();
            Slots(ik.gameObject, ik.commonHandTargets);
            ik.gameObject.AddComponent<PhotonView>();
            ik.gameObject.AddComponent<Animator>();
            c.modelSwapper = ik.gameObject.AddComponent<ModelSwapper>();
            c.modelSwapper.isBaby = type == CharacterType.Baby;
            // Hats and glasses are built by Data.Skins with the given labels and null.
            c.modelSwapper.hatList = Data.Skins("No Hat", null);
            c.modelSwapper.glassesList = Data.Skins("No Glasses", null);
            c.modelSwapper.skinColorData = ScriptableObject.CreateInstance<Skin_Color>();
            c.modelSwapper.skinColorData.skinColorGradient = new Gradient();
            c.ragdoll.puppetMaster = Scenes.Child<RootMotion.Dynamics.PuppetMaster>(go, "PuppetMaster");
            // The array length and the loop both use 15, so every muscle entry gets a Rigidbody
            // child with a ConfigurableJoint and a SphereCollider.
            c.ragdoll.puppetMaster.muscles = new RootMotion.Dynamics.Muscle[15];
            for (int i = 0; i < 15; i++)
            {
                var muscle = Scenes.Child<Rigidbody>(c.ragdoll.puppetMaster.gameObject, "Muscle" + i);
                c.ragdoll.puppetMaster.muscles[i] = new RootMotion.Dynamics.Muscle { joint = muscle.gameObject.AddComponent<ConfigurableJoint>() };
                muscle.gameObject.AddComponent<SphereCollider>();
            }
            // Each trigger name is also the stance field it is written into, so a renamed stance
            // field fails in Scenes.Set with MissingFieldException.
            foreach (string trigger in new[] { "standingTrigger", "proningTrigger" })
            {
                var capsule = Scenes.Child<CapsuleCollider>(go, trigger);
                capsule.isTrigger = true;
                var part = capsule.gameObject.AddComponent<CharacterCollider>();
                Scenes.Set(c.stance, trigger, part);
            }
            // All these sub-objects get their empty slots as blank children of the character root.
            foreach (object part in new object[] { c.mLook, Scenes.Get(c.mLook, "noBobTransforms"), Scenes.Get(c.mLook, "raycastHelper"), c.cameras, c.stance, c.movement, c.effector, c.bodyParts, c.detection, c.skinControl, c.inventory, c.stats })
            {
                Slots(go, part);
            }
            // stance.standing and stance.proning were filled by the Slots pass above. A Collider
            // field becomes a CapsuleCollider there. These two and the "Colliders" capsule become
            // the main character colliders: tagged, layered, and marked Main.
            foreach (Collider body in new[] { c.stance.standing, c.stance.proning, go.transform.Find("Colliders").GetComponent<Collider>() })
            {
                body.tag = WELVEREN.Character.CHARACTER_TAG;
                body.gameObject.layer = Layers.Character;
                body.gameObject.AddComponent<CharacterCollider>().colliderType = CharacterColliderType.Main;
            }
            c.effector.drinkMesh.material = new Material((Shader)null);
            // Four weight presets are written into the ragdoll's private fields by name.
            Scenes.Set(c.ragdoll, "animatedRagdollWeightPreset", new Ragdoll.RagdollWeightPreset(1f, 1f, 1f, 300f, 250f));
            Scenes.Set(c.ragdoll, "getUpRagdollWeightPreset", new Ragdoll.RagdollWeightPreset(1f, 0.5f, 1f, 300f, 250f));
            Scenes.Set(c.ragdoll, "softRagdollWeightPreset", new Ragdoll.RagdollWeightPreset(1f, 0f, 0.5f, 50f, 100f));
            Scenes.Set(c.ragdoll, "physicsRagdollWeightPreset", new Ragdoll.RagdollWeightPreset(1f, 0f, 0.1f, 5f, 25f));
            // These two override points are left null after the Slots pass.
            Scenes.Set(c.mLook, "TOTALOVERRIDEPOINT", null);
            Scenes.Set(c.mLook, "thirdPersonYOVERRIDEPoint", null);
            // A mask with only the Trigger layer's bit set; for example, layer 10 would give 1 <<
            // 10 = 1024.
            c.detection.triggerDetectionLayer = 1 << Layers.Trigger;
            // The "camera" field was filled by Slots. Its object gets post-processing, the audio
            // listener and the HBAO component, which is stored back on cameras.hBAO.
            var eye = ((Camera)Scenes.Get(c.cameras, "camera")).gameObject;
            eye.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
            eye.AddComponent<AkAudioListener>();
            Scenes.Set(c.cameras, "hBAO", eye.AddComponent<HBAO_Integrated>());
            Play.Character(c);
            DevTools.Console(c);
            return c;
        });

        /// <summary>A skin's model: the animator, its controller and bones, the camera and hat points.</summary>
        public static GameObject Skin()
        {
            var mesh = new GameObject("Skin").AddComponent<BabyMesh>();
            mesh.anim = mesh.gameObject.AddComponent<Animator>();
            // ConsumeSpeed is set to 1 on the new Animator.
            mesh.anim.SetFloat("ConsumeSpeed", 1);
            mesh.animController = mesh.gameObject.AddComponent<AnimatorController>();
            // One empty child is created per HumanBodyBones value, named by the enum name.
            // Enum.GetValues also yields LastBone, so that name gets a child too.
            foreach (HumanBodyBones bone in Enum.GetValues(typeof(HumanBodyBones)))
            {
                new GameObject(bone.ToString()).transform.SetParent(mesh.transform, false);
            }
            Slots(mesh.gameObject, mesh);
            return mesh.gameObject;
        }

        /// <summary>Fills a prefab part's empty slots with blank children named like the slots, as the prefab wires them:
        /// Transforms, GameObjects and engine components, and the game's own components named in parts, filled the same way.</summary>
        public static void Slots(GameObject owner, object part, params string[] parts)
        {
            // DeclaredOnly, together with the base-type loop, visits each field once in its
            // declaring type, including private inherited ones.
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // The walk stops at MonoBehaviour or object, so Unity's own base classes are never
            // touched.
            for (var t = part.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(all))
                {
                    // Collider is abstract and cannot be added, so a CapsuleCollider stands in for
                    // it.
                    Type type = f.FieldType == typeof(Collider) ? typeof(CapsuleCollider) : f.FieldType;
                    bool game = Array.IndexOf(parts, f.Name) >= 0;
                    // A field is a slot if it is a GameObject, or a concrete component that is
                    // either named in parts or comes from a UnityEngine or TMPro namespace.
                    bool slot = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && (game || type.Namespace?.StartsWith("UnityEngine") == true || type.Namespace == "TMPro"));
                    // Only serialized fields (public or [SerializeField]) are filled, and only
                    // when empty. Through Unity's overloaded comparison, a destroyed object also
                    // counts as empty.
                    if (!slot || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(part) as Object != null)
                    {
                        continue;
                    }
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(owner.transform, false);
                    // A GameObject slot takes the child itself, a Transform slot takes its
                    // transform, and any other slot gets that component added to the child.
                    object value = type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    f.SetValue(part, value);
                    if (game)
                    {
                        // Recursion passes no names, so only the Unity-typed fields of a nested
                        // game part are filled.
                        Slots(go, value);
                    }
                }
            }
        }
    }
}
