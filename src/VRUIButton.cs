/*
 * Keeps a BoxCollider on this element sized to its RectTransform, adding one if absent, on enable
 * and on editor changes.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class VRUIButton : MonoBehaviour
{
    BoxCollider boxCollider;
    RectTransform rectTransform;

    private void OnEnable()
    {
        ValidateCollider();
    }

    private void OnValidate()
    {
        ValidateCollider();
    }

    void ValidateCollider()
    {
        rectTransform = GetComponent<RectTransform>();

        boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }

        // sizeDelta converts with a zero z, so the box has no depth.
        boxCollider.size = rectTransform.sizeDelta;
    }
}
