// Stand-in only (no Unity original): lets the host and tests act like a player on the UI, sending the events Unity's input module would.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class UIInput
    {
        static readonly List<GameObject> s_Hits = new List<GameObject>();
        static PointerEventData s_Pressed;

        static UIInput()
        {
            EngineLoop.OnReset += s_Hits.Clear;
        }

        internal static List<GameObject> Hits => s_Hits;

        public static void PointAt(params GameObject[] hits)
        {
            s_Hits.Clear();
            s_Hits.AddRange(hits);
        }

        public static void Hover(GameObject target)
        {
            Enter(target);
        }

        static PointerEventData Enter(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current) { pointerEnter = target, pointerCurrentRaycast = new RaycastResult { gameObject = target } };
            for (var t = target.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
            return data;
        }

        public static void Exit(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            for (var t = target.transform; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
        }

        public static void Click(GameObject target)
        {
            Press(target);
            Release();
        }

        public static void Press(GameObject target)
        {
            var data = Enter(target);
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            data.rawPointerPress = target;
            data.clickTime = Time.unscaledTime;
            var system = EventSystem.current;
            if (system != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != system.currentSelectedGameObject)
                system.SetSelectedGameObject(null);
            var press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press;
            s_Pressed = data;
        }

        public static void Release()
        {
            var data = s_Pressed;
            s_Pressed = null;
            var press = data.pointerPress;
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(data.rawPointerPress))
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
        }

        public static void Submit(GameObject target)
        {
            ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }

        public static void Select(GameObject target)
        {
            EventSystem.current.SetSelectedGameObject(target);
        }
    }
}
