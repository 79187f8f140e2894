using System;
using Homebrew;
using UnityEngine;

/// <summary>
/// Handles aligning elements to the edge of the CircularLayout
/// </summary>
public class CircularLayoutElement : MonoBehaviour
{
    public bool IgnoreLayout
    {
        get
        {
            return ignoreLayout;
        }
    }
    
    [SerializeField] 
    private bool ignoreLayout;

    [SerializeField]
    private bool rotateZ;
    [SerializeField, Foldout("Debug", false)]
    private RectTransform rect;

    private void Reset()
    {
        rect = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Gets the angle in radians from CircularLayout. It rotates only when rotateZ is set.
    /// </summary>
    public void ApplyLayout(float radians)
    {
        // Fetched lazily because Reset runs only when the component is added in the editor.
        if (rect == null)
        {
            rect = GetComponent<RectTransform>();
        }

        //Convert to degrees
        float angle = radians * Mathf.Rad2Deg;

        //Shift the angle to make the rect look to the center
        angle += 90;
        
        // For example, the top slot at 90° gets a 180° Z rotation.
        if (rotateZ)
        {
            rect.transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
