using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( LineRenderer ) )]
public class WaterLineRenderer : MonoBehaviour
{
    [Tooltip("Defines the start fill and the current fill")]
    [Range(0f,1f)]
    public float fill = 1f;                                                         // The fill of the line

    [Tooltip("Determines the speed and direction of the fill")]
    public float fillSpeed;

    [Tooltip("Controls the speed and direction of the water texture")]
    public Vector2 waterSpeed = Vector2.zero;

    string textureName = "_MainTex";                                                // Shader texture name

    LineRenderer lineRenderer;                                                      // Attached LineRenderer

    List<Vector3> pointPositions = new List<Vector3>();

    [Tooltip("Enable if you want to be able to update the positions in real time. For optimization this is off by default.")]
    public bool updatePositions = false;

    Vector3[] fillLine;
    float startLineRendererWidthMultiplier;
    float totalLineLength;
    float currentLineLength;
    float lineLengthCheck;

    #region Built In Methods

    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();

        // Captured before any change so ResetLineRendererWidthMultiplier restores the authored
        // width.
        startLineRendererWidthMultiplier = lineRenderer.widthMultiplier;

        // Collect all line positions in a list
        pointPositions = new List<Vector3>();
        // Snapshot of the authored points. UpdateFill later shortens the renderer's own position
        // list, so this list is the only full copy.
        Vector3[] positions = new Vector3[lineRenderer.positionCount];
        lineRenderer.GetPositions( positions );
        pointPositions.AddRange( positions );
        lineRenderer.positionCount = pointPositions.Count;

        fillLine = new Vector3[pointPositions.Count];

        // Set the line length at runtime so that we don't make the same calculation every update
        SetLineLength();
    }

    /// <summary>
    /// Enabling restarts from empty, so the line grows from its first point at fillSpeed.
    /// </summary>
    private void OnEnable()
    {
        // Currently this resets the line fill each time it is activated which might not be a desired behavior. Remove the call if so.
        fill = 0f;
        // Update the fill
        UpdateFill();
    }

    private void OnDisable()
    {
        // Currently this resets the line fill each time it is deactivated which might not be a desired behavior. Remove the call if so.
        fill = 0f;
        // Update the fill
        UpdateFill();
    }

    /// <summary>
    /// Offset comes from Time.time rather than a running total, e.g. waterSpeed (0.5, 0) at 4
    /// seconds gives offset (2, 0).
    /// </summary>
    private void Update()
    {
        // Update the fill
        UpdateFill();
        // Update the texture scrolling speed
        lineRenderer.material.SetTextureOffset( textureName, waterSpeed * Time.time );
    }

    #endregion

    #region Public Methods

    public void SetFillSpeed( float speed )
    {
        fillSpeed = speed;
    }

    public void AddToLineRendererWidthMultiplier(float add) {
        lineRenderer.widthMultiplier = lineRenderer.widthMultiplier + add;

        // A negative width draws nothing, so fill is zeroed and the line restarts from empty.
        if (lineRenderer.widthMultiplier < 0) {
            fill = 0;
        }
    }

    public void ResetLineRendererWidthMultiplier() {
        lineRenderer.widthMultiplier = startLineRendererWidthMultiplier;
    }

    /// <summary>
    /// Runs every frame and on enable/disable. A negative fillSpeed drains the line. Example:
    /// points (0,0,0), (3,0,0), (3,4,0) give a total of 7. Fill 0.5 gives a length of 3.5. The
    /// first segment (3) is short of that, so the second point is placed 0.5 along the next segment
    /// at (3,0.5,0) and positionCount becomes 3.
    /// </summary>
    public void UpdateFill()
    {
        // Increase fill based on set speed
        fill += (Time.deltaTime * fillSpeed);
        // Clamp fill between 0 and 1
        fill = Mathf.Clamp(fill, 0, 1);

        // Dissable the line renderer if it has no fill
        if (fill <= 0)
        {
            // The line is hidden while empty, and its positions are left as they were.
            lineRenderer.enabled = false;
            return;
        }

        // Enable the line renderer
        lineRenderer.enabled = true;

        // Calculate the length of the fill
        currentLineLength = fill * totalLineLength;

        // Distance walked along the authored points so far.
        lineLengthCheck = 0;

        // Go through all points to evaluate their position based on the set fill
        for (int i = 0; i < pointPositions.Count; i++)
        {
            // Add all points to the line
            fillLine[i] = pointPositions[i];

            // Starting at the second point we will calculate the length of the line between this and the prior point
            if (i > 0)
            {
                // Calculate the length of the line between this and the past point and add it to the reference
                lineLengthCheck += Vector3.Distance(pointPositions[i], pointPositions[i - 1]);

                // If it has reached the length of the fill, calculate the remainder between the last line added and the fill length
                if (lineLengthCheck >= currentLineLength)
                {
                    // Remove the last length check and recalculate it backwards
                    lineLengthCheck -= Vector3.Distance(pointPositions[i], pointPositions[i - 1] );

                    // Recalculate the position for the point based on the remaining length
                    fillLine[i] = fillLine[i-1] + (fillLine[i] - fillLine[i-1]).normalized * (currentLineLength - lineLengthCheck);
                   
                    // Redefine the line points based on the amount of points we have gone through
                    lineRenderer.positionCount = i+1;                                    
                    // Set the updated line points
                    lineRenderer.SetPositions (fillLine);

                    // We have reached the desired fill so we return
                    return;
                }
            }
        }

        // Redefine the line points based on the amount of points we have gone through
        lineRenderer.positionCount = fillLine.Length;
        // Set the updated line points
        lineRenderer.SetPositions( fillLine );
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Sum of segment lengths, computed once in Awake from the snapshot. It stays 0 with fewer than
    /// two points.
    /// </summary>
    private void SetLineLength()
    {
        // Reset line length
        totalLineLength = 0;

        // Iterate through the line and add its total distance toghether
        for ( int i = 0; i < pointPositions.Count - 1; i++ )
        {
            // Add the distance between the current point and the next one
           totalLineLength += Vector3.Distance( pointPositions[i], pointPositions[i + 1] );
        }
    }

    #endregion
}
