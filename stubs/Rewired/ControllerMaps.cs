// Stand-in for Rewired's controller maps (Rewired_Core): lists of element maps that turn to JSON and back.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Rewired
{
    public abstract class ControllerMap
    {
        internal readonly List<ActionElementMap> list = new List<ActionElementMap>();
        internal readonly ControllerType controllerType;
        internal int controllerId;
        internal string category, layout;
        internal bool enabled;

        internal ControllerMap(ControllerType controllerType)
        {
            this.controllerType = controllerType;
        }

        public IList<ActionElementMap> AllMaps => list.AsReadOnly();

        public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId) => list.FindAll(e => e.actionId == actionId);

        public ActionElementMap GetElementMap(int elementMapId) => list.Find(e => e.id == elementMapId);

        public ActionElementMap[] GetElementMaps() => list.ToArray();

        public bool DeleteElementMap(int elementMapId) => list.RemoveAll(e => e.id == elementMapId) > 0;

        public string ToJsonString()
        {
            MapData data = new MapData { category = category, layout = layout, enabled = enabled, elements = new ElementData[list.Count] };
            for (int i = 0; i < list.Count; i++)
            {
                ActionElementMap e = list[i];
                data.elements[i] = new ElementData
                {
                    action = ReInput.mapping.actions[e.actionId].data.name,
                    element = e.elementIdentifierName,
                    contribution = e.axisContribution,
                    range = e.isAxis ? e.axisRange : null,
                    invert = e.invert
                };
            }
            // This JSON names each action and element; Rewired's own map JSON keys them by action
            // and element identifier ids, so maps saved by one cannot be read by the other.
            return JsonSerializer.Serialize(data, ReInput.json);
        }

        internal static ControllerMap Create(ControllerType type)
        {
            return type == ControllerType.Keyboard ? new KeyboardMap() : type == ControllerType.Mouse ? new MouseMap() : (ControllerMap)new JoystickMap();
        }

        internal void CopyFrom(ControllerMap source)
        {
            category = source.category;
            layout = source.layout;
            enabled = source.enabled;
            controllerId = source.controllerId;
            list.Clear();
            foreach (ActionElementMap e in source.list)
            {
                list.Add(new ActionElementMap(this, e.actionId, e.elementIdentifierId, e.axisRange, e.axisContribution, e.invert, e.id));
            }
        }

        internal void Load(MapData data, bool strict)
        {
            category = data.category;
            layout = data.layout;
            enabled = data.enabled;
            foreach (ElementData d in data.elements ?? Array.Empty<ElementData>())
            {
                InputAction action = ReInput.mapping.GetAction(d.action);
                int element = Controller.Element(controllerType, d.element, strict);
                if (action == null && strict)
                {
                    throw new ArgumentException("No action '" + d.action + "' in the input settings");
                }
                if (action != null && element >= 0)
                {
                    AxisRange range = d.range ?? (action.isAxis && Controller.IsAxis(controllerType, element) ? AxisRange.Full : AxisRange.Positive);
                    list.Add(new ActionElementMap(this, action.id, element, range, d.contribution, d.invert));
                }
            }
        }
    }

    public sealed class KeyboardMap : ControllerMap
    {
        internal KeyboardMap() : base(ControllerType.Keyboard)
        {
        }

        public KeyboardMap(KeyboardMap source) : this()
        {
            CopyFrom(source);
        }
    }

    public sealed class MouseMap : ControllerMap
    {
        internal MouseMap() : base(ControllerType.Mouse)
        {
        }

        public MouseMap(MouseMap source) : this()
        {
            CopyFrom(source);
        }
    }

    public sealed class JoystickMap : ControllerMap
    {
        internal JoystickMap() : base(ControllerType.Joystick)
        {
        }

        public JoystickMap(JoystickMap source) : this()
        {
            CopyFrom(source);
        }
    }

    public sealed class ActionElementMap
    {
        private static int nextId;
        private readonly ControllerMap map;
        internal int actionId, elementIdentifierId;
        internal AxisRange axisRange;
        internal bool invert;

        internal ActionElementMap(ControllerMap map, int actionId, int elementIdentifierId, AxisRange axisRange, Pole axisContribution, bool invert, int id = 0)
        {
            this.map = map;
            this.actionId = actionId;
            this.elementIdentifierId = elementIdentifierId;
            this.axisRange = axisRange;
            this.axisContribution = axisContribution;
            this.invert = invert;
            this.id = id != 0 ? id : ++nextId;
        }

        public int id { get; }
        public Pole axisContribution { get; internal set; }
        public string elementIdentifierName => Controller.Names(map.controllerType)[elementIdentifierId];
        internal bool isAxis => Controller.IsAxis(map.controllerType, elementIdentifierId);

        public string actionDescriptiveName
        {
            get
            {
                ActionData a = ReInput.mapping.actions[actionId].data;
                string side = a.type != "Axis" || isAxis && axisRange == AxisRange.Full ? null : axisContribution == Pole.Positive ? a.positive : a.negative;
                return side ?? a.name;
            }
        }

        public bool ShowInField(AxisRange fieldRange)
        {
            return fieldRange == AxisRange.Full ? isAxis && axisRange == AxisRange.Full : axisContribution == (fieldRange == AxisRange.Positive ? Pole.Positive : Pole.Negative);
        }

        internal float Value(float raw)
        {
            float v = !isAxis ? (raw != 0f ? 1f : 0f) : axisRange == AxisRange.Full ? raw : axisRange == AxisRange.Positive ? Math.Max(raw, 0f) : Math.Max(-raw, 0f);
            return (invert ? -v : v) * (axisContribution == Pole.Negative ? -1f : 1f);
        }
    }
}
