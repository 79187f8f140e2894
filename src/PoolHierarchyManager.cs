/*
 * Groups transforms under named container GameObjects that are created the first time each name is
 * used, which keeps the scene hierarchy tidy. InitializePools must run before ChildToPool, because
 * the dictionary is only created there. Calling it again empties the dictionary but doesn't
 * destroy containers already in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PoolHierarchyManager {

    /// <summary>
    /// Pool names passed to ChildToPool; each one becomes the name of its container GameObject.
    /// </summary>
    public const string DadWatch = "DadWatchNotification";
    public const string WorldUI = "WorldUI";
    public const string ThrowTrail = "ThrowTrail";
    public const string ScreenUI = "ScreenUI";
    public const string BUFFS = "BuffDisplays";

    public const string KETCHUP = "KETCHUP";

    public const string DisabledItems = "DISABLED";

    //Private Members
    private Dictionary<string, GameObject> pools;

    //API
    public void InitializePools() {
        if (pools == null) {
            pools = new Dictionary<string, GameObject>();
        } else {
            ClearPools();
        }
    }

    public void ChildToPool(string objName, Transform toChild) {
        // The first call for a name builds its container at the origin with identity rotation, so
        // the container's local space matches world space. Later calls reuse it: two ThrowTrail
        // calls share one ThrowTrail object.
        if (!pools.ContainsKey(objName)) {
            GameObject obj = new GameObject(objName);
            obj.transform.position = Vector3.zero;
            obj.transform.rotation = Quaternion.identity;

            pools.Add(objName, obj);
        }

        toChild.transform.SetParent(pools[objName].transform);
    }

    //Internal
    private void ClearPools() {
        pools.Clear();
    }
}
