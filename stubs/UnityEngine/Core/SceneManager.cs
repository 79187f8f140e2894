// Stand-in for Unity's SceneManagement (UnityEngine.CoreModule): scenes come from builders registered by name (stand-in only: RegisterScene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded = true;
    }

    public struct Scene
    {
        internal SceneData data;

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;

        /// <summary>
        /// Unity throws ArgumentException when the scene is not loaded; this stub does no such
        /// check and just returns whatever root objects match.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return EngineLoop.objects.FindAll(g => !g.destroyed && g.sceneData == d && g.transform.parentT == null).ToArray();
        }
    }

    public static class SceneManager
    {
        private sealed class Request
        {
            internal SceneData unload;
            internal int index;
            internal LoadSceneMode mode;
            internal AsyncOperation op;
            internal bool staged;
        }

        private static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<Request> pending = new List<Request>();
        internal static SceneData active, ddol, building;

        static SceneManager() => Reset();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static SceneData Target => building ?? active;

        public static void RegisterScene(string name, Action build) => builders.Add((name, build));

        public static Scene GetActiveScene() => new Scene { data = active };

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.data == ddol)
            {
                Debug.LogError("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
                return false;
            }
            active = scene.data;
            return true;
        }

        public static Scene GetSceneByName(string name) => new Scene { data = loaded.Find(s => s.name == name) };

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Enqueue(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Enqueue(sceneName, mode, new AsyncOperation());

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Enqueue(sceneBuildIndex >= 0 && sceneBuildIndex < builders.Count ? builders[sceneBuildIndex].name : "#" + sceneBuildIndex, LoadSceneMode.Single, new AsyncOperation());

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || scene.data == ddol || loaded.Count < 2)
            {
                Debug.LogError("Unloading the scene '" + scene.name + "' is not possible: it is not loaded or it is the last loaded scene.");
                return null;
            }
            var r = new Request { unload = scene.data, op = new AsyncOperation(), staged = true };
            pending.Add(r);
            return r.op;
        }

        private static AsyncOperation Enqueue(string name, LoadSceneMode mode, AsyncOperation op)
        {
            int index = builders.FindIndex(b => b.name == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pending.Add(new Request { index = index, mode = mode, op = op, staged = op == null });
            return op;
        }

        internal static void Process()
        {
            while (pending.Count > 0)
            {
                Request r = pending[0];
                if (!r.staged || (r.op != null && !r.op.allowSceneActivation)) break;
                pending.RemoveAt(0);
                if (r.unload != null) Unload(r.unload);
                else Load(r);
                if (r.op != null)
                {
                    r.op.progress = 1f;
                    r.op.isDone = true;
                }
            }
            foreach (Request r in pending)
            {
                if (r.staged) continue;
                r.staged = true;
                // Progress jumps from 0 straight to 0.9 in one Process call in this stub, whereas
                // Unity raises it in steps while the scene loads.
                r.op.progress = 0.9f;
            }
        }

        private static void Load(Request r)
        {
            if (r.mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToArray()) Unload(s);
            }
            var scene = new SceneData { name = builders[r.index].name };
            loaded.Add(scene);
            if (r.mode == LoadSceneMode.Single) active = scene;
            EngineLoop.BeginDefer();
            building = scene;
            try
            {
                builders[r.index].build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = null;
                EngineLoop.EndDefer();
            }
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    handler(new Scene { data = scene }, r.mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// No sceneUnloaded event is raised here, unlike Unity's SceneManager, which raises one
        /// after each scene is unloaded.
        /// </summary>
        private static void Unload(SceneData s)
        {
            s.loaded = false;
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.sceneData == s && g.transform.parentT == null) EngineLoop.DestroyNow(g);
            }
            loaded.Remove(s);
            if (active == s) active = loaded.Count > 0 ? loaded[0] : null;
        }

        internal static void Reset()
        {
            builders.Clear();
            loaded.Clear();
            pending.Clear();
            sceneLoaded = null;
            active = new SceneData { name = "Untitled" };
            loaded.Add(active);
            ddol = new SceneData { name = "DontDestroyOnLoad" };
            building = null;
        }
    }
}
