// Stand-in for Rewired's ReInput (Rewired_Core): players, actions and default maps come from the project's
// input settings (Settings/RewiredInput.json beside the program); nothing is pressed unless the host or a test presses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// The first access to any property runs Init. Init reads the input settings file, builds the
    /// actions and players, gives each player the keyboard or mouse its settings name, and hooks
    /// Sample into EngineLoop.BeforeUpdate. Each frame, Sample steps the controllers, then the
    /// players, then any listening InputMapper, so mapping sees the same frame's samples.
    /// EngineLoop.OnReset clears everything, so the next access reloads the file.
    /// </summary>
    public static class ReInput
    {
        internal static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            Converters = { new JsonStringEnumConverter() }
        };
        internal static InputSettings settings;
        internal static int frame;
        private static PlayerHelper playerHelper;
        private static ControllerHelper controllerHelper;
        private static MappingHelper mappingHelper;

        static ReInput()
        {
            EngineLoop.OnReset += Clear;
        }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        public static bool isReady
        {
            // isReady is always true here once Init has read the settings file, and a missing file
            // makes File.ReadAllText throw. In Rewired, isReady stays false until Rewired has
            // initialized.
            get { Init(); return true; }
        }

        public static PlayerHelper players
        {
            get { Init(); return playerHelper; }
        }

        public static ControllerHelper controllers
        {
            get { Init(); return controllerHelper; }
        }

        public static MappingHelper mapping
        {
            get { Init(); return mappingHelper; }
        }

        public static Joystick ConnectJoystick(Guid hardwareTypeGuid = default, Guid deviceInstanceGuid = default, int templateCount = 1)
        {
            Init();
            int id = controllerHelper.nextJoystickId++;
            Joystick joystick = new Joystick(id)
            {
                hardwareTypeGuid = hardwareTypeGuid,
                deviceInstanceGuid = deviceInstanceGuid == default ? new Guid(id + 1, 0, 0, new byte[8]) : deviceInstanceGuid,
                templateCount = templateCount
            };
            controllerHelper.joysticks.Add(joystick);
            if (settings.autoAssignJoysticks)
            {
                // With auto-assignment on, a new joystick goes to the first player in list order
                // that owns no joystick; if every player already has one, it stays unassigned.
                Player free = playerHelper.list.Find(p => p.controllers.joystickCount == 0);
                free?.controllers.AddController(joystick, false);
            }
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            return joystick;
        }

        public static void DisconnectJoystick(Joystick joystick)
        {
            ControllerPreDisconnectEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            foreach (Player p in players.list)
            {
                p.controllers.Remove(joystick);
            }
            controllerHelper.joysticks.Remove(joystick);
        }

        public static void PressButton(int playerId, string actionName, bool hold = false)
        {
            players.GetPlayer(playerId).Set(actionName, 1f, hold);
        }

        public static void ReleaseButton(int playerId, string actionName)
        {
            players.GetPlayer(playerId).Set(actionName, 0f, true);
        }

        public static void SetAxis(int playerId, string actionName, float value, bool hold = false)
        {
            players.GetPlayer(playerId).Set(actionName, value, hold);
        }

        private static void Init()
        {
            if (playerHelper != null)
            {
                return;
            }
            string path = Path.Combine(AppContext.BaseDirectory, "Settings", "RewiredInput.json");
            settings = JsonSerializer.Deserialize<InputSettings>(File.ReadAllText(path), json);
            mappingHelper = new MappingHelper(settings.actions);
            controllerHelper = new ControllerHelper();
            playerHelper = new PlayerHelper();
            for (int i = 0; i < settings.players.Length; i++)
            {
                Player p = new Player(i, settings.actions.Length) { isPlaying = settings.players[i].playing };
                playerHelper.list.Add(p);
                if (settings.players[i].keyboard)
                {
                    p.controllers.AddController(controllerHelper.Keyboard, false);
                }
                if (settings.players[i].mouse)
                {
                    p.controllers.AddController(controllerHelper.Mouse, false);
                }
            }
            EngineLoop.BeforeUpdate += Sample;
        }

        private static void Sample()
        {
            frame++;
            foreach (Controller c in controllerHelper.All())
            {
                c.Sample(frame);
            }
            foreach (Player p in playerHelper.list)
            {
                p.Sample();
            }
            InputMapper.PollAll();
        }

        private static void Clear()
        {
            EngineLoop.BeforeUpdate -= Sample;
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            InputMapper.listening.Clear();
            playerHelper = null;
            controllerHelper = null;
            mappingHelper = null;
            settings = null;
            frame = 0;
        }

        public sealed class PlayerHelper
        {
            internal readonly List<Player> list = new List<Player>();

            public int playerCount => list.Count;

            public Player GetPlayer(int playerId) => playerId >= 0 && playerId < list.Count ? list[playerId] : null;
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal int nextJoystickId;

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public int joystickCount => joysticks.Count;

            public Controller GetLastActiveController() => Controller.Latest(All(), false);

            internal IEnumerable<Controller> All()
            {
                yield return Keyboard;
                yield return Mouse;
                foreach (Joystick j in joysticks.ToArray())
                {
                    yield return j;
                }
            }

            internal Controller Find(ControllerType type, int id)
            {
                foreach (Controller c in All())
                {
                    if (c.type == type && c.id == id)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public sealed class MappingHelper
        {
            internal readonly InputAction[] actions;
            private readonly Dictionary<string, InputAction> byName = new Dictionary<string, InputAction>();

            internal MappingHelper(ActionData[] data)
            {
                actions = new InputAction[data.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    actions[i] = new InputAction(i, data[i]);
                    byName[data[i].name] = actions[i];
                }
            }

            public InputAction GetAction(string actionName) => actionName != null && byName.TryGetValue(actionName, out InputAction a) ? a : null;
        }
    }

    public sealed class InputAction
    {
        internal readonly ActionData data;

        internal InputAction(int id, ActionData data)
        {
            this.id = id;
            this.data = data;
        }

        public int id { get; }
        internal bool isAxis => data.type == "Axis";
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            this.controller = controller;
        }

        public Controller controller { get; }
    }

    internal sealed class InputSettings
    {
        public PlayerData[] players;
        public bool autoAssignJoysticks;
        public ActionData[] actions;
        public MapData[] keyboardMaps, mouseMaps, joystickMaps;
    }

    internal sealed class PlayerData
    {
        public bool playing, keyboard, mouse;
    }

    internal sealed class ActionData
    {
        public string name, type, positive, negative;
    }

    internal sealed class MapData
    {
        public string category, layout = "Default";
        public bool enabled;
        public ElementData[] elements;
    }

    internal sealed class ElementData
    {
        public string action, element;
        public Pole contribution;
        public AxisRange? range;
        public bool invert;
    }
}
