/*
 * Lets the pointer drag a UI panel around its canvas within bounds. Pointer down records the grab
 * offset and the maximum position. Each drag sets the panel's anchored position to the mouse
 * position plus that offset, clamped between the minimum and maximum.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveRectTransform : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public int MinX;
    public int MinY;

    /// <summary>
    /// Effectively unbounded until the first pointer down sets real limits.
    /// </summary>
    private int MaxX = 1000000;
    private int MaxY = 1000000;

    public RectTransform toMove;

    private RectTransform canvasRect;
    private RectTransform me;

    private Canvas canvas;
    private Vector2 offset;

	private void Awake()
	{
        me = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
	}

	public void OnPointerDown(PointerEventData data)
    {
        // Keeping the offset stops the panel from jumping so that its anchor sits under the
        // cursor.
        offset = toMove.anchoredPosition - (Vector2)Input.mousePosition; 
        Debug.Log("Width: " + toMove.rect.width);
        Debug.Log("Height: " + toMove.rect.height);
        Debug.Log("Screen Width: " + Screen.currentResolution.width);
        Debug.Log("Height: " + Screen.currentResolution.height);

        // Example: a canvas 1920 wide and a panel 400 wide give MaxX 1520.
        MaxX = (int)(canvasRect.rect.width - toMove.rect.width);
        MaxY = (int)(canvasRect.rect.height - toMove.rect.height);

    }

    public void OnPointerUp(PointerEventData data)
    {
    }

    public void OnDrag(PointerEventData data)
    {
        Debug.Log("Dragging");
        Vector2 mousePos = (Vector2)Input.mousePosition + offset;
        mousePos.x = Mathf.Clamp(mousePos.x, MinX, MaxX);
        mousePos.y = Mathf.Clamp(mousePos.y, MinY, MaxY);

        toMove.anchoredPosition = mousePos;
    }
}
