/*
 * Places the active children of a UI object evenly on a circle of the given radius, starting at
 * the top and stepping clockwise or counter-clockwise. Setup rebuilds the child list. It then
 * gives each child a centred anchor and pivot and an anchored position from the current angle. A
 * CircularLayoutElement on the child gets the angle first so it can rotate itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularLayout : MonoBehaviour
{
    enum Clockwise
    {
        Clockwise,
        Counter_Clockwise
    }

    [SerializeField]
    private float radius = 100;

    [SerializeField]
    private Clockwise clockwise;

    [SerializeField]
    [Header("Debug")]
    private List<RectTransform> children;

    public float Radius
    {
        get
        {
            return radius;
        }
    }

    /// <summary>
    /// Runs when an Inspector value changes, so the layout updates in the editor without pressing
    /// Setup.
    /// </summary>
    private void OnValidate()
    {
        Setup();
    }
    
    [ContextMenu("Setup")]
    public void Setup()
    {
        // Inactive children are left out, so they take no slot on the circle.
        children.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
                children.Add(transform.GetChild(i).GetComponent<RectTransform>());
        }

        //Radians
        float offsetAngle = (2 * Mathf.PI) / children.Count;
        // Starting at π/2 puts the first child straight above the centre. With 4 children the step
        // is π/2, and clockwise order goes top, right (angle 0), bottom, left.
        float totalAddedAngle = Mathf.PI / 2;

        for (int i = 0; i < children.Count; i++)
        {
            var layoutElement = children[i].GetComponent<CircularLayoutElement>();
            // An ignored child keeps its position and does not advance the angle, though it was
            // still counted in the step size above.
            if (layoutElement && layoutElement.IgnoreLayout)
            {
                continue;
            }

            if (layoutElement)
            {
                layoutElement.ApplyLayout(totalAddedAngle);
            }

            Vector2 childPos = Vector2.zero;
            // Unit-circle point for the angle, scaled by radius below; for angle 0 and radius 100
            // this gives (100, 0).
            childPos.x = Mathf.Cos(totalAddedAngle);
            childPos.y = Mathf.Sin(totalAddedAngle);

            childPos *= radius;

            children[i].anchorMin = Vector2.one * .5f;
            children[i].anchorMax = Vector2.one * .5f;
            children[i].pivot = Vector2.one * .5f;

            children[i].anchoredPosition = childPos;

            if (clockwise == Clockwise.Clockwise)
            {
                totalAddedAngle -= offsetAngle;
            }
            else
            {
                totalAddedAngle += offsetAngle;
            }
        }
    }
}
