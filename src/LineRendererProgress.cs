/*
 * Shows a line renderer partly drawn: Awake stores the authored points and their summed length,
 * and SetFillAmount keeps the path up to the given fraction of that length, cutting the last
 * segment short and trimming the point count.
 */
using UnityEngine;


[RequireComponent(typeof(LineRenderer))]
public class LineRendererProgress : MonoBehaviour
{
    [SerializeField]
    [Header("Debug")]
    private LineRenderer lineRenderer;
    [SerializeField]
    [Range(0,1)]
    private float fillAmount = 1;
    private float totalDistance;
    
    private Vector3[] originalPoints;
    private Vector3[] targetPoints;
    public LineRenderer LineRenderer => lineRenderer;
    private void Reset()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }
    private void Awake()
    {
        // Reads the positions as authored, so Awake must run before any SetFillAmount call
        // shortens the line.
        for (int i = 0; i < lineRenderer.positionCount- 1; i++)
        {
            totalDistance += Vector3.Distance(lineRenderer.GetPosition(i), lineRenderer.GetPosition(i+1));
        }
        
        originalPoints = new Vector3[lineRenderer.positionCount];
        targetPoints = new Vector3[lineRenderer.positionCount];

        lineRenderer.GetPositions(originalPoints);
    }
    [ContextMenu("test fill")]
    private void TestFill()
    {
        SetFillAmount(fillAmount);
    }

    public void SetFillAmount(float fillAmount)
    {
        // fillAmount maps linearly to a length along the path; fill 0.5 on a path of length 10
        // gives 5.
        float targetDistance = Mathf.Lerp(0, totalDistance, fillAmount);

        lineRenderer.SetPositions(targetPoints);
       
        float newDistance = 0;
        int currentTargetPos = 1;

        lineRenderer.SetPosition(0, originalPoints[0]);
        // Restores the full count so indices cut off by an earlier, lower fill can be written
        // again.
        lineRenderer.positionCount = originalPoints.Length;

        for (int i = 1; i < originalPoints.Length; i++)
        {
            if (newDistance >= targetDistance)
            {
                break;
            }
            float originalSectionDistance = Vector3.Distance(originalPoints[i - 1], originalPoints[i]);
            if (newDistance + originalSectionDistance < targetDistance)
            {
                lineRenderer.SetPosition(i, originalPoints[i]);
                newDistance += originalSectionDistance;
            }
            else
            {
                // Worked case: segments of 4 and 6 with target 7 keep the first whole, cut the
                // second at 3/6 so its point lands halfway, and leave a count of 3.
                float newSectionDistance = originalSectionDistance;
                float newTargetDistance = targetDistance - newDistance; 
                 
                Vector3 newTargetPoint = Vector3.Lerp(originalPoints[i - 1], originalPoints[i], newTargetDistance / newSectionDistance);
                newDistance = targetDistance;
                lineRenderer.SetPosition(i, newTargetPoint);
            }
            currentTargetPos++;
        }
        lineRenderer.positionCount = currentTargetPos;
    }
}
