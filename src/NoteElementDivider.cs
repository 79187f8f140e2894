/*
 * Tints a divider image with the selected colour or the normal colour; both can be set in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoteElementDivider : MonoBehaviour
{
    [SerializeField]
    private CircularLayoutElement element;
    [SerializeField]
    private Color normal = Color.gray;
    [SerializeField]
    private Color selected = Color.white;
    [SerializeField]
    private Image image;

    // Set Functions
    public void SetSelected(bool selected)
    {
        // The parameter hides the field of the same name, so this.selected reads the colour.
        image.color = selected ? this.selected : normal;
    }

}
