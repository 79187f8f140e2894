// Stand-in for Unity's immediate-mode GUI and Gizmos (UnityEngine.IMGUIModule, CoreModule): styles kept; nothing is drawn; a control answers what the host or a test did to the control with its text on that frame (GUIInput).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            // Copies only fontSize and normal.textColor, while Unity's copy constructor copies
            // every property of the style.
            fontSize = other.fontSize;
            normal.textColor = other.normal.textColor;
        }

        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textArea { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal float height;
    }

    public static class GUI
    {
        private static GUISkin defaultSkin;

        public static GUISkin skin => defaultSkin ??= ScriptableObject.CreateInstance<GUISkin>();

        public static void Box(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextArea(Rect position, string text, GUIStyle style) => TextField(position, text, style);

        public static string TextField(Rect position, string text, GUIStyle style) => GUIInput.typed.TryGetValue(text, out string typed) ? text + typed : text;

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => value != Button(position, text, style);

        /// <summary>
        /// Returns true on every call this frame for any button with that label. Unity returns true
        /// only for the one control that was clicked, and only on the mouse-up event.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) => GUIInput.clicked.Contains(text);
    }

    public static class GUIInput
    {
        internal static readonly HashSet<string> clicked = new HashSet<string>();
        internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();

        static GUIInput()
        {
            EngineLoop.EndOfFrame += Clear;
            EngineLoop.OnReset += Clear;
        }

        static void Clear()
        {
            clicked.Clear();
            typed.Clear();
        }

        /// <summary>Clicks the button or toggle labelled text.</summary>
        public static void Click(string text) => clicked.Add(text);

        /// <summary>Types into the text field that shows text.</summary>
        public static void Type(string text, string keys) => typed[text] = keys;
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static GUILayoutOption Height(float height) => new GUILayoutOption { height = height };
    }

    public static class Gizmos
    {
        static Gizmos()
        {
            EngineLoop.OnReset += () => color = Color.white;
        }

        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
        {
        }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation)
        {
        }
    }
}
