// Stand-in for Unity UI's layout and scaling components (UnityEngine.UI): settings kept; a layout group runs its layout passes when enabled.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> rectChildren { get; } = new List<RectTransform>();

        /// <summary>
        /// Runs the passes at once on enable, whereas Unity marks the layout for rebuild and runs
        /// it later.
        /// </summary>
        void OnEnable()
        {
            if (rectTransform == null)
                return;
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutVertical();
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) is RectTransform child && child.gameObject.activeInHierarchy)
                    rectChildren.Add(child);
            }
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);
            Vector2 sizeDelta = rect.sizeDelta;
            Vector2 position = rect.anchoredPosition;
            if (axis == 0)
            {
                sizeDelta.x = size;
                position.x = pos + size * rect.pivot.x;
            }
            else
            {
                sizeDelta.y = size;
                position.y = -pos - size * (1f - rect.pivot.y);
            }
            rect.sizeDelta = sizeDelta;
            rect.anchoredPosition = position;
        }
    }

    /// <summary>
    /// Places no children, since the passes it inherits are empty, unlike Unity's horizontal,
    /// vertical and grid groups.
    /// </summary>
    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical { get; set; } = true;
        public float verticalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight
        }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
    }
}
