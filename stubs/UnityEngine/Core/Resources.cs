// Stand-in for Unity's Resources (UnityEngine.CoreModule): answers what the host or a test registered (stand-in only: Register).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        private static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        public static void Register(string path, Object asset) => assets.Insert(0, (Normalize(path), asset));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// Only paths given to Register are found, compared exactly after slashes are normalized;
        /// Unity searches the project's Resources folders.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            foreach ((string p, Object asset) in assets)
            {
                if (p != path || !asset) continue;
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance) && g.GetComponent(systemTypeInstance) is Component c) return c;
            }
            return null;
        }
    }
}
