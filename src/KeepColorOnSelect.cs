/*
 * Recolors a group of UI selectables so the chosen one keeps its select color while each listed
 * other is given the deselect color.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeepColorOnSelect : MonoBehaviour
{
    public Selectable me;
    public Selectable[] toDeselect;

    public Color onSelect;
    public Color onDeselect;


    public void SetSelected()
    {
        ColorBlock cb = me.colors;
        cb.normalColor = onSelect;
        cb.highlightedColor = onSelect;
        me.colors = cb;
        DeselectOthers();
    }

    void DeselectOthers()
    {
        for (int i = 0; i < toDeselect.Length; i++)
        {
            // ColorBlock is a struct, so it is copied, edited and assigned back; only normalColor
            // is reset on the others.
            ColorBlock cb = toDeselect[i].colors;
            cb.normalColor = onDeselect;
            toDeselect[i].colors = cb;
        }
    }
}
