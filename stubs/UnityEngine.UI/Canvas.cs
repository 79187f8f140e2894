// Stand-in for Unity's Canvas, CanvasGroup and RectTransformUtility (UnityEngine.UIModule): settings kept; screen points map onto a rect's plane with real math.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float planeDistance { get; set; } = 100f;
    }

    /// <summary>
    /// Has none of Unity's CanvasGroup members, such as alpha, interactable or blocksRaycasts.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * -Vector3.forward;
            float along = Vector3.Dot(ray.direction, normal);
            if (along == 0f)
                return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / along;
            if (distance < 0f)
                return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
            return true;
        }
    }
}
