/*
 * Manages drawing for one crayon under a shared segment budget. StartDrawing enables the component
 * and opens a line on whatever the character's detection raycast hits. Each Update then extends
 * the current line, or closes it and opens another when the hit object changes or the budget would
 * be exceeded. StopDrawing adds the line's segments to the running total. SetCrayon must be called
 * before drawing.
 */
using Homebrew;
using UnityEngine;
using WELVEREN;

public class CrayonLineRenderer : MonoBehaviour
{
    [Foldout("Line Properties")]
    public Material material;
    [Foldout("Line Properties")]
    public float lineSegmentLength = 0.05f;
    [Foldout("Line Properties")]
    public int maxSegments = 250;
    [Foldout("Line Properties")]
    public float lineWidth = 0.02f;
    
    [Header("Debug")]
    [SerializeField]
    private CrayonLine currentLine;
    [SerializeField]
    private int currentSegments;
    
    private Material crayonLineMaterial;

    private Crayon myCrayon;

    private Transform whatWeAreDrawingOn;

    public float GetRemainingLineAsPercentage()
    {
        // Returns a fraction from 0 to 1: a maximum of 250 with 100 used gives 0.6.
        return ((maxSegments - currentSegments) / (float)maxSegments);
    }

    public void SetCrayonLineMaterial(Material mat)
    {
        crayonLineMaterial = mat;
    }

    public Material GetCrayonLineMaterial()
    {
        return crayonLineMaterial;
    }

    public bool IsDrawing()
    {
        return this.currentLine != null;
    }

    public void StartDrawing()
    {
        this.enabled = true;
        StartNewLine();
    }

    public void StopDrawing()
    {
        this.enabled = false;
        // Adds its segments to the total used, unless Update already did when the budget ran out.
        if (currentLine && currentSegments < maxSegments)
        {
            currentSegments += currentLine.SegmentsDrawn;
        }
        // Drops the reference; the line keeps its moving tip and is not completed.
        currentLine = null;
    }

    public Crayon Crayon
    {
        get { return myCrayon; }
    }

    public void SetCrayon(Crayon cray)
    {
        myCrayon = cray;
    }

    public void Update()
    {
        // Once the budget is spent, no line is updated or started, although currentLine may still
        // be set.
        if (currentSegments >= maxSegments) return;

        if (currentLine)
        {
            // Get what we are drawing on
            Transform drawingOn = myCrayon.myCharacter.detection.RaycastHit.collider ? myCrayon.myCharacter.detection.RaycastHit.collider.transform : null;

            // Example: max 250, 200 used, current line at 51 segments: 251 exceeds 250, so the
            // total becomes 251 and no new line starts.
            if ((currentLine.SegmentsDrawn + currentSegments > maxSegments) || drawingOn != whatWeAreDrawingOn)
            {
                currentSegments += currentLine.SegmentsDrawn;
                if (currentSegments < maxSegments)
                {
                    // Also reached when the surface changes with budget left: the old line is
                    // completed and a new one is parented to the new surface.
                    StartNewLine();
                }
            }
            else
            {
                Debug.Log("Drawing on " + (whatWeAreDrawingOn ? whatWeAreDrawingOn.gameObject.name : "NULL"));
                currentLine.UpdateCrayonLine();
            }
        }
    }

    void StartNewLine()
    {
        // A null collider means nothing is hit, so the new line gets no parent.
        whatWeAreDrawingOn = myCrayon.myCharacter.detection.RaycastHit.collider ? myCrayon.myCharacter.detection.RaycastHit.collider.transform : null;
        if (currentLine)
        {
            currentLine.CompleteLine();
        }
        currentLine = CrayonLine.CreateNewCrayonLineObject(whatWeAreDrawingOn);
        currentLine.Init(this);
    }
}
