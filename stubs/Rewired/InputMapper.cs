// Stand-in for Rewired's InputMapper (Rewired_Core): while listening, the next element pressed on the context map's
// controller (a button, a key, or an axis pushed past half) is mapped to the context's action.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Start records the context and adds the mapper to a shared list that ReInput polls once per
    /// frame. Poll compares each element's current and previous samples and maps the first one that
    /// newly crosses its threshold. A conflicting element puts the mapper into a waiting state
    /// until the callback handed to ConflictFoundEvent answers; with no handler attached, the
    /// default response is applied at once.
    /// </summary>
    public sealed class InputMapper
    {
        internal static readonly List<InputMapper> listening = new List<InputMapper>();
        private Context context;
        private float startTime;
        private bool waiting;

        public enum Status
        {
            Idle,
            Listening
        }

        public enum ConflictResponse
        {
            Cancel,
            Replace,
            Add,
            Ignore
        }

        public event Action<InputMappedEventData> InputMappedEvent;
        public event Action<ConflictFoundEventData> ConflictFoundEvent;
        public event Action<TimedOutEventData> TimedOutEvent;

        public Options options { get; } = new Options();
        public Status status { get; private set; }

        public void Start(Context context)
        {
            if (context.actionName != null)
            {
                InputAction a = ReInput.mapping.GetAction(context.actionName);
                if (a == null)
                {
                    Debug.LogError("InputMapper: no action named " + context.actionName);
                    return;
                }
                context.actionId = a.id;
            }
            this.context = context;
            startTime = Time.unscaledTime;
            waiting = false;
            status = Status.Listening;
            if (!listening.Contains(this))
            {
                listening.Add(this);
            }
        }

        public void Stop()
        {
            status = Status.Idle;
            waiting = false;
            listening.Remove(this);
        }

        internal static void PollAll()
        {
            foreach (InputMapper m in listening.ToArray())
            {
                m.Poll();
            }
        }

        private void Poll()
        {
            if (waiting)
            {
                return;
            }
            if (options.timeout > 0f && Time.unscaledTime - startTime >= options.timeout)
            {
                Stop();
                TimedOutEvent?.Invoke(new TimedOutEventData());
                return;
            }
            ControllerMap map = context.controllerMap;
            Controller c = ReInput.controllers.Find(map.controllerType, map.controllerId);
            for (int i = 0; c != null && i < c.cur.Length; i++)
            {
                bool axis = Controller.IsAxis(c.type, i);
                float threshold = axis && c.type == ControllerType.Joystick ? 0.5f : 0f, v = c.cur[i];
                bool ignored = c.type == ControllerType.Mouse && (i == 0 && options.ignoreMouseXAxis || i == 1 && options.ignoreMouseYAxis);
                if (!ignored && Math.Abs(v) > threshold && Math.Abs(c.prev[i]) <= threshold)
                {
                    Found(map, i, axis, v);
                    return;
                }
            }
        }

        private void Found(ControllerMap map, int element, bool axis, float v)
        {
            InputAction action = ReInput.mapping.actions[context.actionId];
            AxisRange range = !axis ? AxisRange.Positive : action.isAxis && context.actionRange == AxisRange.Full ? AxisRange.Full : v > 0f ? AxisRange.Positive : AxisRange.Negative;
            Pole pole = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            ActionElementMap mapped = new ActionElementMap(map, action.id, element, range, pole, false);
            List<ActionElementMap> conflicts = map.list.FindAll(e => e != context.actionElementMapToReplace && e.elementIdentifierId == element
                && (!axis || e.axisRange == AxisRange.Full || range == AxisRange.Full || e.axisRange == range));
            if (conflicts.Count == 0)
            {
                Assign(map, mapped);
                return;
            }
            Action<ConflictResponse> respond = r =>
            {
                if (status != Status.Listening || !waiting)
                {
                    return;
                }
                waiting = false;
                if (r == ConflictResponse.Cancel)
                {
                    Stop();
                }
                else if (r != ConflictResponse.Ignore)
                {
                    if (r == ConflictResponse.Replace)
                    {
                        map.list.RemoveAll(conflicts.Contains);
                    }
                    Assign(map, mapped);
                }
            };
            waiting = true;
            if (ConflictFoundEvent != null)
            {
                ConflictFoundEvent(new ConflictFoundEventData { responseCallback = respond });
            }
            else
            {
                respond(options.defaultActionWhenConflictFound);
            }
        }

        private void Assign(ControllerMap map, ActionElementMap mapped)
        {
            ActionElementMap old = context.actionElementMapToReplace;
            int at = old == null ? -1 : map.list.IndexOf(old);
            if (at >= 0)
            {
                map.list[at] = mapped;
            }
            else
            {
                map.list.Add(mapped);
            }
            Stop();
            InputMappedEvent?.Invoke(new InputMappedEventData { actionElementMap = mapped });
        }

        public sealed class Options
        {
            public float timeout = 5f;
            /// <summary>
            /// allowKeyboardKeysWithModifiers is never read in this stub, and no modifier keys are
            /// recorded. In Rewired, this option lets a key be mapped together with held modifier
            /// keys.
            /// </summary>
            public bool ignoreMouseXAxis = true, ignoreMouseYAxis = true, allowKeyboardKeysWithModifiers = true;
            public ConflictResponse defaultActionWhenConflictFound = ConflictResponse.Replace;
        }

        public sealed class Context
        {
            public int actionId;
            public string actionName;
            public ControllerMap controllerMap;
            public AxisRange actionRange;
            public ActionElementMap actionElementMapToReplace;
        }

        public sealed class InputMappedEventData
        {
            public ActionElementMap actionElementMap { get; internal set; }
        }

        public sealed class ConflictFoundEventData
        {
            public Action<ConflictResponse> responseCallback { get; internal set; }
        }

        public sealed class TimedOutEventData
        {
        }
    }
}
