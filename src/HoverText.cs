/*
 * Fills a hover panel's title, detail text and title colour, then shows the panel; Deactive hides
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HoverText : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI detailText;
    public Image titleColor;

    private RectTransform rect;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public void Activate(string title, string detail, Color color, RectTransform targetRect)
    {
        titleText.text = title;
        detailText.text = detail;
        titleColor.color = color;
        // Replaces the rect cached in Awake with the caller's target rect.
        rect = targetRect;
        gameObject.SetActive(true);
    }

    public void Deactive()
    {
        gameObject.SetActive(false);
    }
}
