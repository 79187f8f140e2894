// Stand-in for Unity's Object (UnityEngine.CoreModule): identity, null once destroyed, Destroy, Instantiate and Find.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only None and HideInHierarchy exist in this stub; Unity's HideFlags also has values such as
    /// DontSave and HideAndDontSave.
    /// </summary>
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }

    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId;
        internal string objectName = "";
        internal bool destroyed, destroyPending;

        public string name
        {
            get => this is Component c && c.go != null ? c.go.objectName : objectName;
            set
            {
                if (this is Component c && c.go != null) c.go.objectName = value;
                else objectName = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => id;

        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = !a, bNull = !b;
            return aNull && bNull;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsAsset(obj)) EngineLoop.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAsset(obj)) EngineLoop.DestroyNow(obj);
        }

        private static bool IsAsset(Object obj)
        {
            if (!((obj as GameObject ?? (obj as Component)?.go)?.isAsset ?? false)) return false;
            Debug.LogError("Destroying assets is not permitted to avoid data loss.");
            return true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (!g || g.isAsset) return;
            if (g.transform.parentT != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            g.SetScene(SceneManagement.SceneManager.ddol);
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.destroyed || g.sceneData == null || !g.sceneData.loaded || (!includeInactive && !g.activeInHierarchy)) continue;
                if (g is T tg) found.Add(tg);
                foreach (Component c in g.components)
                {
                    if (c is T t && !c.destroyed) found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);
    }
}
