// Stand-in for Michsky Loading Screen Studio's LoadingScreen: shows the prefab "Loading Screens/<prefabName>" from Resources (when registered) while the scene loads.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Michsky.LSS
{
    public static class LoadingScreen
    {
        public static string prefabName;
        static GameObject screen;
        static string loading;

        static LoadingScreen()
        {
            EngineLoop.OnReset += () =>
            {
                screen = null;
                loading = null;
            };
        }

        public static void LoadScene(string sceneName)
        {
            if (screen != null)
            {
                Object.Destroy(screen);
            }
            GameObject prefab = Resources.Load<GameObject>("Loading Screens/" + prefabName);
            screen = prefab != null ? Object.Instantiate(prefab) : null;
            if (screen != null)
            {
                Object.DontDestroyOnLoad(screen);
            }
            loading = sceneName;
            SceneManager.sceneLoaded -= Loaded;
            SceneManager.sceneLoaded += Loaded;
            SceneManager.LoadSceneAsync(sceneName);
        }

        static void Loaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != loading)
            {
                return;
            }
            SceneManager.sceneLoaded -= Loaded;
            loading = null;
            if (screen != null)
            {
                Object.Destroy(screen);
            }
            screen = null;
        }
    }
}
