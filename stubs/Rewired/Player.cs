// Stand-in for Rewired's Player (Rewired_Core): an action's value sums the enabled maps of the player's controllers.
using System;
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// Each action's value starts from the value set directly by ReInput's press and axis calls.
    /// The player's enabled maps then add every element mapped to the action on controllers the
    /// player owns. That sum is clamped to -1..1, and mouse axis values are added after the clamp.
    /// Sample runs once per frame and shifts current values to previous, so ButtonDown and ButtonUp
    /// compare two frames, and a value set without hold lasts one sample.
    /// </summary>
    public sealed class Player
    {
        private readonly float[] live, cur, prev;
        private readonly bool[] tap;

        internal Player(int id, int actionCount)
        {
            this.id = id;
            live = new float[actionCount];
            cur = new float[actionCount];
            prev = new float[actionCount];
            tap = new bool[actionCount];
            controllers = new ControllerHelper();
        }

        public int id { get; }
        public bool isPlaying { get; set; }
        public ControllerHelper controllers { get; }

        public bool GetButton(string actionName) => Value(actionName, false) != 0f;

        public bool GetButtonDown(string actionName) => Value(actionName, false) != 0f && Value(actionName, true) == 0f;

        public bool GetButtonUp(string actionName) => Value(actionName, false) == 0f && Value(actionName, true) != 0f;

        public float GetAxis(string actionName) => Value(actionName, false);

        /// <summary>
        /// GetAxisRaw returns the same value as GetAxis here. In Rewired, GetAxis applies the
        /// action's sensitivity and smoothing and GetAxisRaw does not.
        /// </summary>
        public float GetAxisRaw(string actionName) => Value(actionName, false);

        internal void Set(string actionName, float value, bool hold)
        {
            InputAction a = ReInput.mapping.GetAction(actionName) ?? throw new ArgumentException("No action " + actionName);
            live[a.id] = value;
            tap[a.id] = !hold && value != 0f;
        }

        internal void Sample()
        {
            for (int i = 0; i < live.Length; i++)
            {
                prev[i] = cur[i];
                cur[i] = live[i];
                if (tap[i])
                {
                    live[i] = 0f;
                    tap[i] = false;
                }
            }
        }

        private float Value(string actionName, bool previous)
        {
            InputAction a = ReInput.mapping.GetAction(actionName);
            if (a == null || !isPlaying)
            {
                return 0f;
            }
            float sum = previous ? prev[a.id] : cur[a.id], mouse = 0f;
            foreach (ControllerMap m in controllers.maps.list)
            {
                Controller c = m.enabled ? controllers.GetController(m.controllerType, m.controllerId) : null;
                if (c == null)
                {
                    continue;
                }
                foreach (ActionElementMap e in m.list)
                {
                    if (e.actionId == a.id)
                    {
                        float v = e.Value((previous ? c.prev : c.cur)[e.elementIdentifierId]);
                        if (c.type == ControllerType.Mouse && e.isAxis)
                        {
                            mouse += v;
                        }
                        else
                        {
                            sum += v;
                        }
                    }
                }
            }
            return Math.Clamp(sum, -1f, 1f) + mouse;
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Controller> list = new List<Controller>();

            internal ControllerHelper()
            {
                maps = new MapHelper(this);
            }

            public MapHelper maps { get; }
            public Keyboard Keyboard => (Keyboard)list.Find(c => c is Keyboard);
            public Mouse Mouse => (Mouse)list.Find(c => c is Mouse);
            public bool hasKeyboard => Keyboard != null;
            public IList<Joystick> Joysticks => list.FindAll(c => c is Joystick).ConvertAll(c => (Joystick)c).AsReadOnly();
            public int joystickCount => list.FindAll(c => c is Joystick).Count;

            public Controller GetController(ControllerType controllerType, int controllerId) => list.Find(c => c.type == controllerType && c.id == controllerId);

            public Controller GetLastActiveController() => Controller.Latest(list, false);

            public Controller GetLastActiveController(ControllerType controllerType) => Controller.Latest(list.FindAll(c => c.type == controllerType), true);

            public bool ContainsController(Controller controller) => list.Contains(controller);

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null || list.Contains(controller))
                {
                    return;
                }
                if (removeFromOtherPlayers)
                {
                    foreach (Player p in ReInput.players.list)
                    {
                        p.controllers.Remove(controller);
                    }
                }
                list.Add(controller);
                maps.LoadDefaults(controller);
            }

            internal void Remove(Controller controller)
            {
                if (list.Remove(controller))
                {
                    maps.list.RemoveAll(m => m.controllerType == controller.type && m.controllerId == controller.id);
                }
            }
        }

        public sealed class MapHelper
        {
            private readonly ControllerHelper owner;
            internal readonly List<ControllerMap> list = new List<ControllerMap>();

            internal MapHelper(ControllerHelper owner)
            {
                this.owner = owner;
            }

            public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
            {
                return list.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.category == categoryName && m.layout == layoutName);
            }

            public ControllerMap GetMap(Controller controller, string categoryName, string layoutName)
            {
                return controller == null ? null : GetMap(controller.type, controller.id, categoryName, layoutName);
            }

            public void SetMapsEnabled(bool state, string categoryName)
            {
                foreach (ControllerMap m in list)
                {
                    if (m.category == categoryName)
                    {
                        m.enabled = state;
                    }
                }
            }

            public void LoadDefaultMaps(ControllerType controllerType)
            {
                foreach (Controller c in owner.list)
                {
                    if (c.type == controllerType)
                    {
                        LoadDefaults(c);
                    }
                }
            }

            public void AddMap(Controller controller, ControllerMap map)
            {
                ControllerMap copy = ControllerMap.Create(controller.type);
                copy.CopyFrom(map);
                Put(copy, controller.id);
            }

            public void AddMapFromJson(ControllerType controllerType, int controllerId, string json)
            {
                ControllerMap map = ControllerMap.Create(controllerType);
                map.Load(System.Text.Json.JsonSerializer.Deserialize<MapData>(json, ReInput.json), false);
                Put(map, controllerId);
            }

            internal void LoadDefaults(Controller controller)
            {
                list.RemoveAll(m => m.controllerType == controller.type && m.controllerId == controller.id);
                InputSettings s = ReInput.settings;
                MapData[] defaults = controller.type == ControllerType.Keyboard ? s.keyboardMaps : controller.type == ControllerType.Mouse ? s.mouseMaps : s.joystickMaps;
                foreach (MapData data in defaults)
                {
                    ControllerMap map = ControllerMap.Create(controller.type);
                    map.Load(data, true);
                    Put(map, controller.id);
                }
            }

            private void Put(ControllerMap map, int controllerId)
            {
                map.controllerId = controllerId;
                list.RemoveAll(m => m.controllerType == map.controllerType && m.controllerId == controllerId && m.category == map.category && m.layout == map.layout);
                list.Add(map);
            }
        }
    }
}
