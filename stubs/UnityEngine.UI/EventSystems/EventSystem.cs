// Stand-in for Unity's EventSystem and event data (UnityEngine.EventSystems): real selection; raycasts report only what UIInput.PointAt registered.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        GameObject m_Selected;
        bool m_Selecting;

        static EventSystem()
        {
            EngineLoop.OnReset += s_Systems.Clear;
        }

        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        public GameObject currentSelectedGameObject => m_Selected;

        void OnEnable()
        {
            s_Systems.Add(this);
        }

        void OnDisable()
        {
            s_Systems.Remove(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // A reentrant call is dropped silently here, while Unity logs an error for it.
            if (m_Selecting || selected == m_Selected)
                return;
            m_Selecting = true;
            var data = new BaseEventData(this);
            ExecuteEvents.Execute(m_Selected, data, ExecuteEvents.deselectHandler);
            m_Selected = selected;
            ExecuteEvents.Execute(m_Selected, data, ExecuteEvents.selectHandler);
            m_Selecting = false;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Reports the objects given to UIInput.PointAt in that order, with none of the
            // raycasters, distances or sorting Unity's RaycastAll uses.
            foreach (var go in UIInput.Hits)
            {
                if (go != null && go.activeInHierarchy)
                    raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }
    }

    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get => m_EventSystem.currentSelectedGameObject;
            set => m_EventSystem.SetSelectedGameObject(value);
        }
    }

    public class PointerEventData : BaseEventData
    {
        public List<GameObject> hovered = new List<GameObject>();

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
