/*
 * One player row in a list: it sets the colour swatch, name, team icon and indexed info texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabPlayerSlot : MonoBehaviour
{
    public Image color;
    public Image teamIcon;
    public Text playerName; 

    public Text[] infoSlots;

    public void SetColor(Color c)
    {
        color.color = c;
    }

    public void SetName(string playerName)
    {
        this.playerName.text = playerName;
    }

    public void FillSlot(int toFill, string info)
    {
        // toFill must be a valid index into infoSlots.
        infoSlots[toFill].text = info;
    }

    public void SetIcon(Sprite icon)
    {
        teamIcon.sprite = icon;
    }
}
