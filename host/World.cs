// The house's world objects as the map scene held them: items, interactables, hazards and a vehicle, placed in the rooms (no art).
using Photon.Pun;
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static class World
    {
        /// <summary>Places the objects in the nursery (the map's first room).</summary>
        public static void Build(Room nursery)
        {
            var candy = Item<Edible>(nursery, "Candy", new Vector3(0, 0.5f, 2));
            candy.sicknessEffectPower = 5;
            candy.energyEffectPower = 20;
            Item<Baseball>(nursery, "Baseball", new Vector3(1, 0.5f, 2));
            var drawer = Item<FixedDrawer>(nursery, "Drawer", new Vector3(-1, 0.5f, 2), Layers.Furniture);
            drawer.targetPos = new Vector3(0, 0, -0.3f);
            Scenes.Child<HandTarget>(drawer.gameObject, "Handle");
            Zone<WaterZone>(nursery, "Pool", new Vector3(0, 1, -6));
        }

        /// <summary>A trigger box of 2 m in the room, as the hazard zones are.</summary>
        static T Zone<T>(Room room, string name, Vector3 localPosition) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(room.transform, false);
            go.transform.localPosition = localPosition;
            var box = go.AddComponent<BoxCollider>();
            box.size = Vector3.one * 2;
            box.isTrigger = true;
            return go.AddComponent<T>();
        }

        /// <summary>A networked object in the room: its PhotonView, Rigidbody and a box collider under "Colliders", tagged and layered for detection.</summary>
        static T Item<T>(Room room, string name, Vector3 localPosition, int layer = 20) where T : WELVERENObject
        {
            var go = new GameObject(name);
            go.transform.SetParent(room.transform, false);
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
