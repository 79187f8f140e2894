/*
 * Scrolls a content rect vertically so a chosen child becomes visible inside the viewport, with
 * extra spacing.
 */
using UnityEngine;

public class ContentFocus : MonoBehaviour
{
    public RectTransform content;
    public RectTransform viewPort;

    public float spacing = 100f;

    public void Focus(RectTransform childToFocusOn)
    {
        // Children outside this object's hierarchy are ignored.
        if (!childToFocusOn.IsChildOf(transform))
            return ;

        // Calculate content offsets
        float y = Mathf.Abs(childToFocusOn.anchoredPosition.y);
        float viewPortHeight = viewPort.rect.height;

        float contentMin = content.anchoredPosition.y;
        float contentMax = content.anchoredPosition.y + viewPortHeight;

        // Example: viewport 500, content at 0, child at y 600 and 80 tall, spacing 100: 600 is
        // past 500, so content moves to 600−500+100+80 = 280.
        if (y >= contentMax)
        {
            content.anchoredPosition = new Vector2(0, (y - viewPortHeight) + spacing + childToFocusOn.sizeDelta.y);
        }
        else if (y < contentMin)
        {
            // Child above the view: content at 300 and child at 150 give 150−100 = 50.
            content.anchoredPosition = new Vector2(0, (y - spacing));
        }
    }
}
