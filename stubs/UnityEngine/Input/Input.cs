// Stand-in for Unity's Input (UnityEngine.InputLegacyModule): nothing is pressed unless the host or a test presses it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static Input()
        {
            EngineLoop.EndOfFrame += () =>
            {
                down.Clear();
                held.ExceptWith(tapped);
                tapped.Clear();
            };
            EngineLoop.OnReset += () =>
            {
                held.Clear();
                down.Clear();
                tapped.Clear();
                axes.Clear();
                mousePosition = Vector3.zero;
                touchCount = 0;
            };
        }

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get; private set; }
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);

        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis name not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static void PressKey(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void ReleaseKey(KeyCode key) => held.Remove(key);

        public static void TapKey(KeyCode key)
        {
            PressKey(key);
            tapped.Add(key);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        public static void SetTouchCount(int count) => touchCount = count;
    }
}
