// The house's world objects as the map scene held them: items, interactables, hazards and a vehicle, placed in the rooms (no art).
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static class World
    {
        /// <summary>Places the objects in the map's rooms: the nursery's toys, pool, bathtub, lamp, mower, a cupboard to hide in and climb onto, a free-swinging door with its lock and the chore of putting the ball in the toy box,
        /// the kitchen's freezer, oven and a plate that breaks into a shard.</summary>
        public static void Build(Room[] rooms)
        {
            Room nursery = rooms[0];
            Zone<TemperatureZone>(rooms[1].transform, "Freezer", new Vector3(0, 1, -6)).type = TemperatureZone.Type.Cold;
            Zone<OvenZone>(rooms[1].transform, "Oven", new Vector3(4, 1, -6));
            var candy = Item<Edible>(nursery, "Candy", new Vector3(0, 0.5f, 2));
            candy.sicknessEffectPower = 5;
            candy.energyEffectPower = 20;
            Item<Baseball>(nursery, "Baseball", new Vector3(1, 0.5f, 2));
            var drawer = Item<FixedDrawer>(nursery, "Drawer", new Vector3(-1, 0.5f, 2), Layers.Furniture);
            drawer.targetPos = new Vector3(0, 0, -0.3f);
            Scenes.Child<HandTarget>(drawer.gameObject, "Handle");
            Zone<WaterZone>(nursery.transform, "Pool", new Vector3(0, 1, -6));
            Zone<BuoyancyTrigger>(nursery.transform, "Bathtub", new Vector3(-5, 1, -6));
            var cup = Item<Cup>(nursery, "Cup", new Vector3(2, 0.5f, 2));
            cup.liquidSettings.SetFilled(1f, Cup.LiquidSettings.LiquidType.Water);
            cup.drinkHealthEffectPower = 10;
            cup.drinkEnergyEffectPower = 20;
            Prefabs.Slots(cup.gameObject, cup);
            new GameObject("Spout").transform.SetParent(cup.holdPos, false);
            var lamp = Item<Lamp>(nursery, "Lamp", new Vector3(-5, 0.5f, 2));
            Prefabs.Slots(lamp.gameObject, lamp);
            Scenes.Set(lamp, "poweredOn", true);
            Scenes.Set(lamp, "toSpawn", Explosion());
            var outlet = Item<PowerOutlet_Interactable>(nursery, "PowerOutlet", new Vector3(-2, 0.5f, 2), Layers.Furniture);
            Prefabs.Slots(outlet.gameObject, outlet, "forkStuckHandTarget", "plugHandTarget", "vacuumPlugHandTarget");
            outlet.leftHandTarget = outlet.forkStuckHandTarget;
            Scenes.Set(outlet, "electrocudeBuff", Resources.Load<ElectrocudeBuff>("Buffs/ElectrocudeBuff"));
            var fork = Item<Fork>(nursery, "Fork", new Vector3(-3, 0.5f, 2));
            Prefabs.Slots(fork.gameObject, fork);

            var cupboard = Item<HidingPlaceClimb>(nursery, "Cupboard", new Vector3(4, 0.5f, -2.5f), Layers.Furniture);
            cupboard.tag = Vehicle.TAG_VEHICLE;
            Prefabs.Slots(cupboard.gameObject, cupboard);
            cupboard.OVERRIDEALL = cupboard.OVERRIDEthirdPersonYPoint = cupboard.centerOfMassOverride = null;
            var door = Item<Door>(nursery, "CupboardDoor", new Vector3(4.6f, 0.5f, -2.5f), Layers.Furniture);
            door.transform.SetParent(cupboard.transform, true);
            Scenes.Child<HandTarget>(door.gameObject, "Handle");
            door.setActiveBasedOnOpen = door.activateOnClose = new GameObject[0];
            Scenes.Set(cupboard, "myDoor", door);
            // The ledge on top: a trigger facing up with its climb point and exit point.
            var ledge = Zone<PhotonView>(cupboard.transform, "ClimbTrigger", Vector3.up * 0.5f).transform;
            ledge.localRotation = Quaternion.Euler(-90, 0, 0);
            ledge.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.4f);
            new GameObject("ClimbPoint").transform.SetParent(ledge, false);
            new GameObject("ExitPoint").transform.SetParent(ledge, false);
            cupboard.myClimb = ledge.gameObject.AddComponent<ClimbTrigger>();

            var swingDoor = new GameObject("AutomaticDoor", typeof(Rigidbody)).AddComponent<AutomaticDoor>();
            swingDoor.transform.SetParent(nursery.transform, false);
            swingDoor.transform.localPosition = new Vector3(-4, 0.5f, -2.5f);
            Scenes.Set(swingDoor, "connectedRooms", new[] { nursery });
            var doorLock = Item<AutoDoorLock>(nursery, "DoorLock", new Vector3(-4.6f, 0.5f, -2.5f), Layers.Furniture);
            doorLock.autoDoor = swingDoor;
            doorLock.rightHandTarget = Scenes.Child<HandTarget>(doorLock.gameObject, "Knob");

            // The chore of putting the baseball away in the toy box, built inactive so it wakes with its lists.
            var chore = new GameObject("PutTheToysAway");
            chore.SetActive(false);
            chore.transform.SetParent(nursery.transform, false);
            chore.AddComponent<PhotonView>();
            var storage = chore.AddComponent<StorageChore>();
            storage.choreName = "Put the toys away";
            storage.settings = new Chore.ChoreSettings();
            storage.toStore = new List<Item> { nursery.GetComponentInChildren<Baseball>() };
            storage.storageBoxes = new List<ItemZone> { Zone<ItemZone>(nursery.transform, "ToyBox", new Vector3(-4, 1, 4)) };
            chore.SetActive(true);

            var plate = Item<Dish>(rooms[1], "Plate", new Vector3(0, 0.5f, 2));
            Scenes.Set(plate, "canBreak", true);
            plate.breakForce = 5;
            Scenes.Set(plate, "breakSound", "Plate_Break");
            Prefabs.Slots(plate.gameObject, plate);
            ((GameObject)Scenes.Get(plate, "brokenObject")).SetActive(false);
            var shard = Item<Shard>(rooms[1], "PlateShard", Vector3.zero);
            shard.transform.SetParent(plate.transform, false);
            shard.gameObject.SetActive(false);
            plate.shards = new[] { shard };

            var mower = Item<PushMower>(nursery, "PushMower", new Vector3(3, 0.5f, 2), Layers.Furniture);
            mower.tag = Vehicle.TAG_VEHICLE;
            mower.ControlImmediately = false;
            Scenes.Set(mower, "mowerUI", Ui<MowerUI>());
            Prefabs.Slots(mower.gameObject, mower, "mowZone");
            mower.OVERRIDEALL = mower.OVERRIDEthirdPersonYPoint = mower.centerOfMassOverride = null;
            mower.characterCollider.enabled = false;
            mower.characterCollider.gameObject.layer = Layers.IgnoreRaycast;
            var riderBuff = mower.gameObject.AddComponent<VehicleApplyBuff>();
            Scenes.Set(riderBuff, "vehicle", mower);
            Scenes.Set(riderBuff, "buff", Resources.Load<Buff>("Buffs/SlowBuff"));
            var mowZone = mower.GetComponentInChildren<MowZone>();
            Scenes.Set(mowZone, "myMower", mower);
            mowZone.gameObject.SetActive(false);
            foreach (var wheel in mower.GetComponentsInChildren<WheelCollider>())
            {
                wheel.transform.localScale = Vector3.one * 0.2f;
                wheel.transform.localPosition = new Vector3(wheel.name.EndsWith("L") ? -0.3f : 0.3f, -0.2f, wheel.name.StartsWith("f") ? 0.3f : -0.3f);
            }
            var tank = Item<GasTank>(nursery, "GasTank", new Vector3(3.5f, 0.5f, 2));
            tank.transform.SetParent(mower.transform, true);
            tank.rightHandTarget = Scenes.Child<HandTarget>(tank.gameObject, "Cap");
            Scenes.Set(tank, "tankUI", Ui<GasTankUI>());
            Prefabs.Slots(tank.gameObject, tank);
            var can = Item<GasCan>(nursery, "GasCan", new Vector3(4, 0.5f, 2));
            Prefabs.Slots(can.gameObject, can);
            can.lifeTime = 10;
        }

        /// <summary>The fire pool's view and fire: the fire's body tagged "Fire" that water puts out, and its heat that burns what stands in it.</summary>
        public static GameObject FirePool(GameObject pool)
        {
            var firePool = pool.GetComponent<FirePool>();
            firePool.phoView = pool.GetComponent<PhotonView>();
            firePool.myFire = EngineLoop.Asset(() =>
            {
                var go = new GameObject("Fire");
                go.tag = Fire.FIRE_TAG;
                go.AddComponent<SphereCollider>().radius = 0.3f;
                var fire = go.AddComponent<Fire>();
                Scenes.Set(fire, "rb", go.AddComponent<Rigidbody>());
                Zone<TemperatureZone>(go.transform, "Heat", Vector3.zero);
                return fire;
            });
            return pool;
        }

        /// <summary>The damage popup's own rect, and its clip, whose length it plays for.</summary>
        public static DamagePopup DamagePopup(DamagePopup popup)
        {
            Scenes.Set(popup, "rect", popup.GetComponent<RectTransform>());
            Scenes.Set(popup, "play", new AnimationClip { length = 1 });
            return popup;
        }

        /// <summary>A small blast: its effect, and its zone of 3 m that hurts and knocks down the characters it reaches while it is on.</summary>
        static Explosion Explosion() => EngineLoop.Asset(() =>
        {
            var explosion = new GameObject("Explosion").AddComponent<Explosion>();
            Prefabs.Slots(explosion.gameObject, explosion, "zone");
            var sphere = explosion.zone.gameObject.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 3;
            Scenes.Set(explosion.zone, "damage", -20f);
            explosion.explosionTime = 1;
            return explosion;
        });

        /// <summary>A world-space UI prefab the object instantiates when used.</summary>
        static T Ui<T>() where T : Component => EngineLoop.Asset(() =>
        {
            var go = new GameObject(typeof(T).Name);
            go.AddComponent<RectTransform>();
            var ui = go.AddComponent<T>();
            Prefabs.Slots(go, ui);
            foreach (var image in go.GetComponentsInChildren<UnityEngine.UI.Image>())
            {
                image.material = new Material((Shader)null);
            }
            return ui;
        });

        /// <summary>A trigger box of 2 m, as the hazard zones are.</summary>
        public static T Zone<T>(Transform parent, string name, Vector3 localPosition) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            var box = go.AddComponent<BoxCollider>();
            box.size = Vector3.one * 2;
            box.isTrigger = true;
            return go.AddComponent<T>();
        }

        /// <summary>A networked object in the room (or a prefab, with no room): its PhotonView, Rigidbody and a box collider under "Colliders", tagged and layered (Item, 20, by default) for detection.</summary>
        public static T Item<T>(Room room, string name, Vector3 localPosition, int layer = 20) where T : WELVERENObject
        {
            var go = new GameObject(name);
            go.transform.SetParent(room ? room.transform : null, false);
            go.transform.localPosition = localPosition;
            go.AddComponent<PhotonView>();
            go.AddComponent<Rigidbody>();
            var box = Scenes.Child<BoxCollider>(go, "Colliders");
            box.size = Vector3.one * 0.3f;
            box.tag = StaticStrings.OBJECTTAG;
            box.gameObject.layer = layer;
            var o = go.AddComponent<T>();
            o.SetWELVERENName(name);
            return o;
        }
    }
}
