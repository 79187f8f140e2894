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
            Boot.RegisterAssets();
            Data.RegisterMatch();
            Data.RegisterItems();
            Prefabs.Register();
            Play.Register();
            Nightmare.Register();
            SceneManager.RegisterScene("Logo", Boot.Logo);
            SceneManager.RegisterScene("MainUI", Host.MainUI.Build);
            SceneManager.RegisterScene("TheHouse_Scene", Host.House.Build);
            SceneManager.RegisterScene("Menu", Menu);
            DevTools.Register();
        }

        /// <summary>The menu scene a match returns to: the menus over the house.</summary>
        public static void Menu()
        {
            Host.MainUI.Build();
            Host.House.Build();
        }

        /// <summary>A child object holding one component, as a scene would nest it.</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>Reads a serialized field, private ones too.</summary>
        public static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

        /// <summary>Sets a serialized field the way the inspector does, private ones too.</summary>
        public static void Set(object target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
        }

        static System.Reflection.FieldInfo Field(System.Type type, string field)
        {
            System.Reflection.FieldInfo f = null;
            for (; f == null && type != null; type = type.BaseType)
            {
                f = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            }
            return f ?? throw new System.MissingFieldException(field);
        }
    }
}
