// The scenes the game loads, built from the project's own classes as the scene files would hold them (no art).
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public const string First = "Logo";

        public static void Register()
        {
            Boot.Forget();
            SceneManager.RegisterScene("Logo", Boot.Logo);
            SceneManager.RegisterScene("MainUI", MainUI);
            SceneManager.RegisterScene("TheHouse_Scene", House);
        }

        /// <summary>The menus: patch notes and the news panel, the word filter.</summary>
        public static void MainUI()
        {
            var notes = new GameObject("PatchNotes").AddComponent<WELVERENPatchNotesWebRequest>();
            var news = new GameObject("News_Menu");
            news.SetActive(false);
            var menu = news.AddComponent<News_Menu>();
            Set(menu, "requestor", notes);
            Set(menu, "player", news.AddComponent<LightShaft.Scripts.YoutubePlayer>());
            Set(menu, "patchNotes", Child<TextMeshProUGUI>(news, "PatchNotes"));
            Set(menu, "title", Child<TextMeshProUGUI>(news, "Title"));
            Set(menu, "url", Child<OpenURL>(news, "PatchNotesButton"));

            var words = ScriptableObject.CreateInstance<BannedWordsList>();
            words.CreationString = Data.BannedWords;
            words.Initialize();
            new GameObject("ForbiddenTermsChecker").AddComponent<ForbiddenTermsChecker>().bannedWords = words;
        }

        /// <summary>The house: in the menus its camera is the menu camera.</summary>
        public static void House()
        {
            var cam = new GameObject("MenuCamera");
            Set(cam.AddComponent<WELVEREN.MenuCamera>(), "cam", cam.AddComponent<Camera>());
        }

        /// <summary>A child object holding one component, as a scene would nest it.</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>Sets a serialized field the way the inspector does, private ones too.</summary>
        public static void Set(object target, string field, object value)
        {
            var type = target.GetType();
            System.Reflection.FieldInfo f = null;
            for (; f == null && type != null; type = type.BaseType)
            {
                f = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            }
            f.SetValue(target, value);
        }
    }
}
