// Stand-in for Rewired's controllers (Rewired_Core): element values are sampled once a frame, before Update;
// the keyboard and mouse also read UnityEngine.Input's pressed keys, mouse buttons and "Mouse X"/"Mouse Y"/"Mouse ScrollWheel" axes.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Rewired
{
    public abstract class Controller
    {
        internal static readonly string[] keyboardNames = KeyNames();
        internal static readonly string[] mouseNames = { "Mouse Horizontal", "Mouse Vertical", "Mouse Wheel", "Left Mouse Button", "Right Mouse Button", "Mouse Button 3", "Mouse Button 4", "Mouse Button 5", "Mouse Button 6", "Mouse Button 7" };
        internal static readonly string[] joystickNames = { "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y", "Left Trigger", "Right Trigger", "A", "B", "X", "Y", "Left Shoulder", "Right Shoulder", "Back", "Start", "Left Stick Button", "Right Stick Button", "D-Pad Up", "D-Pad Right", "D-Pad Down", "D-Pad Left" };
        internal readonly float[] live, cur, prev;
        private readonly bool[] tap;
        internal int lastActive;

        internal Controller(ControllerType type, int id)
        {
            this.type = type;
            this.id = id;
            int n = Names(type).Length;
            live = new float[n];
            cur = new float[n];
            prev = new float[n];
            tap = new bool[n];
        }

        public int id { get; }
        public ControllerType type { get; }
        public Guid deviceInstanceGuid { get; internal set; }
        public Guid hardwareTypeGuid { get; internal set; }
        public int templateCount { get; internal set; }

        public void Press(string element, bool hold = false) => SetAxis(element, 1f, hold);

        public void Release(string element) => SetAxis(element, 0f, true);

        public void SetAxis(string element, float value, bool hold = false)
        {
            int i = Element(type, element, true);
            live[i] = value;
            tap[i] = !hold && value != 0f;
        }

        internal static string[] Names(ControllerType type) => type == ControllerType.Keyboard ? keyboardNames : type == ControllerType.Mouse ? mouseNames : joystickNames;

        internal static bool IsAxis(ControllerType type, int element) => element < (type == ControllerType.Mouse ? 3 : type == ControllerType.Joystick ? 6 : 0);

        internal static int Element(ControllerType type, string name, bool required)
        {
            int i = name == null ? -1 : Array.IndexOf(Names(type), name);
            if (i < 0 && required)
            {
                throw new ArgumentException("No element '" + name + "' on a " + type);
            }
            return i;
        }

        // Before any input, the untyped query answers the first controller, as a desktop's moved mouse would.
        internal static Controller Latest(IEnumerable<Controller> controllers, bool usedOnly)
        {
            Controller best = null;
            foreach (Controller c in controllers)
            {
                if ((best == null || c.lastActive > best.lastActive) && (c.lastActive > 0 || !usedOnly))
                {
                    best = c;
                }
            }
            return best;
        }

        protected virtual float Read(int element) => live[element];

        internal void Sample(int frame)
        {
            for (int i = 0; i < cur.Length; i++)
            {
                prev[i] = cur[i];
                cur[i] = Read(i);
                if (tap[i])
                {
                    live[i] = 0f;
                    tap[i] = false;
                }
                if (cur[i] != 0f && cur[i] != prev[i])
                {
                    lastActive = frame;
                }
            }
        }

        private static string[] KeyNames()
        {
            string[] names = new string[(int)KeyCode.Mouse0];
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                if (k > KeyCode.None && k < KeyCode.Mouse0)
                {
                    string s = k.ToString();
                    names[(int)k] = s.StartsWith("Alpha") ? s.Substring(5) : Regex.Replace(s, "(?<=[a-z])(?=[A-Z0-9])", " ");
                }
            }
            return names;
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0)
        {
        }

        protected override float Read(int element) => Input.GetKey((KeyCode)element) ? 1f : live[element];
    }

    public sealed class Mouse : Controller
    {
        private static readonly string[] axes = { "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

        internal Mouse() : base(ControllerType.Mouse, 0)
        {
        }

        protected override float Read(int element) => element < 3 ? live[element] + Input.GetAxis(axes[element]) : Input.GetKey(KeyCode.Mouse0 + element - 3) ? 1f : live[element];
    }

    /// <summary>
    /// A joystick here reads only values set through Press, Release and SetAxis, while Rewired's
    /// joysticks read the connected device.
    /// </summary>
    public sealed class Joystick : Controller
    {
        internal Joystick(int id) : base(ControllerType.Joystick, id)
        {
        }
    }
}
