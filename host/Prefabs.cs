// The prefabs a match loads: the game modes, the fire pool, the characters and cribs GamePrefabs hands on, the HUDs and the spectator (no art).
using System;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using WELVEREN;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Prefabs
    {
        /// <summary>Registers the prefabs src loads from Resources by path.</summary>
        public static void Register()
        {
            Resources.Register("Resources/Gamemode/Classic", Networked<Classic_Gamemode>("Classic"));
            Resources.Register("Resources/Gamemode/PointParty", Networked<Mayhem_Gamemode>("PointParty"));
            Resources.Register("Resources/Gamemode/DaddysNightmare", Networked<DaddysNightmare>("DaddysNightmare"));
            Resources.Register("FIRE_POOL", Networked<FirePool>("FIRE_POOL"));
        }

        /// <summary>The match's managers on the managers prefab: map and mode settings, player properties, the game prefabs.</summary>
        public static void AddManagers(GameObject managers)
        {
            Scenes.Set(managers.AddComponent<MapSettings>(), "defaultMap", Resources.Load<Map_Data>("Map/TheHouse_Data"));
            Scenes.Set(managers.AddComponent<GamemodeSettings>(), "defaultGamemode", Resources.Load<GamemodeSettings_Data>("Gamemodes/Classic"));
            managers.AddComponent<NetworkPlayers>();
            var prefabs = managers.AddComponent<GamePrefabs>();
            prefabs.baby = Character<Baby>("Baby", CharacterType.Baby);
            prefabs.daddy = Character<Daddy>("Daddy", CharacterType.Daddy);
            prefabs.cribPrefab = Crib();
        }

        /// <summary>A prefab Photon instantiates: a PhotonView observing the component.</summary>
        static GameObject Networked<T>(string name) where T : Component => EngineLoop.Asset(() =>
        {
            var go = new GameObject(name);
            var view = go.AddComponent<PhotonView>();
            view.ObservedComponents.Add(go.AddComponent<T>());
            return go;
        });

        /// <summary>The crib a baby spawns in, with its spawn point.</summary>
        static CribSpawn Crib() => EngineLoop.Asset(() =>
        {
            var crib = new GameObject("Crib").AddComponent<CribSpawn>();
            crib.spawnPosition = new GameObject("SpawnPosition").transform;
            crib.spawnPosition.SetParent(crib.transform, false);
            crib.spawnPosition.localPosition = new Vector3(0, 0.5f, 0);
            return crib;
        });

        /// <summary>A baby or daddy, inactive until spawned: the character, its colliders, IK with the model swapper, and the parts its code reads.</summary>
        static T Character<T>(string name, CharacterType type) where T : Character => EngineLoop.Asset(() =>
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<PhotonView>();
            go.AddComponent<Rigidbody>();
            Scenes.Child<CapsuleCollider>(go, "Colliders");
            var c = go.AddComponent<T>();
            c.characterType = type;
            c.commandsView = Scenes.Child<PhotonView>(go, "Commands");
            var ik = Scenes.Child<IKController>(go, "IK");
            ik.commonHandTargets = ik.gameObject.AddComponent<CommonHandTargets>();
            Slots(ik.gameObject, ik.commonHandTargets);
            ik.gameObject.AddComponent<PhotonView>();
            ik.gameObject.AddComponent<Animator>();
            c.modelSwapper = ik.gameObject.AddComponent<ModelSwapper>();
            c.modelSwapper.isBaby = type == CharacterType.Baby;
            c.modelSwapper.skinList = Data.Skins(type == CharacterType.Baby ? "OG Baby" : "OG Daddy", Skin());
            c.modelSwapper.hatList = Data.Skins("No Hat", null);
            c.modelSwapper.glassesList = Data.Skins("No Glasses", null);
            c.modelSwapper.skinColorData = ScriptableObject.CreateInstance<Skin_Color>();
            c.modelSwapper.skinColorData.skinColorGradient = new Gradient();
            c.ragdoll.puppetMaster = Scenes.Child<RootMotion.Dynamics.PuppetMaster>(go, "PuppetMaster");
            c.ragdoll.puppetMaster.muscles = new RootMotion.Dynamics.Muscle[15];
            for (int i = 0; i < 15; i++)
            {
                var muscle = Scenes.Child<Rigidbody>(c.ragdoll.puppetMaster.gameObject, "Muscle" + i);
                c.ragdoll.puppetMaster.muscles[i] = new RootMotion.Dynamics.Muscle { joint = muscle.gameObject.AddComponent<ConfigurableJoint>() };
            }
            foreach (object part in new object[] { c.mLook, c.cameras, c.stance, c.movement, c.effector, c.bodyParts, c.detection, c.skinControl, c.inventory })
            {
                Slots(go, part);
            }
            return c;
        });

        /// <summary>A skin's model: the animator, its controller and bones, the camera and hat points.</summary>
        static GameObject Skin()
        {
            var mesh = new GameObject("Skin").AddComponent<BabyMesh>();
            mesh.anim = mesh.gameObject.AddComponent<Animator>();
            mesh.animController = mesh.gameObject.AddComponent<AnimatorController>();
            foreach (var bone in new[] { HumanBodyBones.RightHand, HumanBodyBones.LeftHand, HumanBodyBones.Head })
            {
                new GameObject(bone.ToString()).transform.SetParent(mesh.transform, false);
            }
            Slots(mesh.gameObject, mesh);
            return mesh.gameObject;
        }

        /// <summary>Fills a prefab part's empty engine slots (Transforms, GameObjects, engine components) with blank children named like the slots, as the prefab wires them.</summary>
        static void Slots(GameObject owner, object part)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = part.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(all))
                {
                    Type type = f.FieldType;
                    bool slot = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.Namespace == "UnityEngine");
                    if (!slot || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(part) as Object != null)
                    {
                        continue;
                    }
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(owner.transform, false);
                    f.SetValue(part, type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.AddComponent(type));
                }
            }
        }
    }
}
