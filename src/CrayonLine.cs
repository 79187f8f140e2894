/*
 * Draws one crayon stroke as a LineRenderer that follows its owner's tip. Points are kept in the
 * parent's local space. The last point is a moving tip, and a new point is fixed whenever the tip
 * gets far enough from the previous one. The owning renderer calls Init once, UpdateCrayonLine
 * each frame, and CompleteLine at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrayonLine : MonoBehaviour
{
    [SerializeField]
    private List<Vector3> positions;
    
    /// <summary>
    /// Starts at 1 because Init begins with one segment between the two start points.
    /// </summary>
    private int segmentsDrawn = 1;

    private CrayonLineRenderer myCrayonLineRenderer;

    private LineRenderer lineRenderer;

    static string CrayonLine_s = "CrayonLine";

    public void SetMyCrayonLineRenderer()
    {

    }

    public int SegmentsDrawn
    {
        get 
        {
            return segmentsDrawn; 
        }
    }

    public static CrayonLine CreateNewCrayonLineObject(Transform parent)
    {
        GameObject obj = new GameObject(CrayonLine_s);
        CrayonLine line = obj.AddComponent<CrayonLine>();
        obj.transform.parent = parent;
        // Zero offset, unit scale and identity rotation make this object's space match the
        // parent's, so parent-local points draw correctly with useWorldSpace off.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        return line;
    }

    public void Init(CrayonLineRenderer crayonLineRenderer)
    {
        myCrayonLineRenderer = crayonLineRenderer;

        this.positions = new List<Vector3>();

        Vector3 startPoint = myCrayonLineRenderer.transform.position;
        if (transform.parent)
        {
            startPoint = transform.parent.InverseTransformPoint(startPoint);
        }
        // Adding the start point twice gives a fixed anchor and a movable tip.
        this.positions.Add(startPoint);
        this.positions.Add(startPoint);

        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.useWorldSpace = false;
        lineRenderer.material = myCrayonLineRenderer.GetCrayonLineMaterial();
        lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        lineRenderer.receiveShadows = false;
        lineRenderer.widthMultiplier = myCrayonLineRenderer.lineWidth;

        lineRenderer.numCapVertices = 3;

        PointAdded();
    }

    public void UpdateCrayonLine()
    {
        UpdatePoints();
    }

    private void UpdatePoints()
    {
        // Without a parent the tip is never moved, so the line stays at its start point.
        if (transform.parent)
        {
            this.positions[positions.Count - 1] = transform.parent.InverseTransformPoint(myCrayonLineRenderer.transform.position);
            lineRenderer.SetPosition(positions.Count - 1, positions[positions.Count - 1]);
            // If the segment is large enough, create a new segment
            if (this.CurrentSegmentLength() >= this.myCrayonLineRenderer.lineSegmentLength)
            {
                // The tip is copied, freezing the current point, and the copy becomes the new tip.
                // Example: with segment length 0.05 and the tip 0.05 from the previous point, a
                // third point appears and segmentsDrawn becomes 2.
                this.positions.Add(this.positions[this.positions.Count - 1]);
                this.segmentsDrawn++;
                this.PointAdded();
            }
        }
    }

    void PointAdded()
    {
        lineRenderer.positionCount = this.positions.Count;
        lineRenderer.SetPositions(this.positions.ToArray());
    }

    private float CurrentSegmentLength()
    {
        // Needs at least two points, which Init provides.
        return Vector3.Distance(positions[positions.Count - 2], positions[positions.Count - 1]);
    }

    public void CompleteLine()
    {
        // Drops the moving tip, leaving only fixed points.
        this.positions.RemoveAt(this.positions.Count - 1);
        PointAdded();
    }
}
