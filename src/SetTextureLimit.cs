/*
 * Standalone texture-quality stepper that does not use the arrow selector. It cycles a level from
 * 0 to 3, applies it directly as QualitySettings.masterTextureLimit and shows the matching
 * percentage. Each level halves the texture resolution again, so 0, 1, 2 and 3 read 100%, 50%, 25%
 * and 12.5%.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SetTextureLimit : MonoBehaviour
{
    public int currentSelection = 0;
    public TextMeshProUGUI graphicsPercent;
    public Button button1;
    public Button button2;

    public void Next()
    {

        currentSelection++;
        // Wraps 3 back to 0, and Previous wraps 0 to 3. The limit is applied before the label is
        // updated.
        if (currentSelection > 3)
        {
            currentSelection = 0;
        }
        QualitySettings.masterTextureLimit = currentSelection;
        SetText(currentSelection);

    }

    public void Previous()
    {

        currentSelection--;
        if (currentSelection < 0)
        {
            currentSelection = 3;
        }
        QualitySettings.masterTextureLimit = currentSelection;
        SetText(currentSelection);
    }

    /// <summary>
    /// The parameter shadows the field of the same name. Values outside 0 to 3 leave the text
    /// unchanged.
    /// </summary>
    public void SetText(int currentSelection)
    {
        if (currentSelection == 0)
        {
            graphicsPercent.text = "100%";
        }
        if (currentSelection == 1)
        {
            graphicsPercent.text = "50%";
        }
        if (currentSelection == 2)
        {
            graphicsPercent.text = "25%";
        }
        if (currentSelection == 3)
        {
            graphicsPercent.text = "12.5%";
        }
    }

}
