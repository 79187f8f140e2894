/*
 * Switches the button between the on and off color blocks and shows the off icon only while the
 * toggle is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapRoom_Toggle : MonoBehaviour
{
    [SerializeField]
    Button button;

    [Header("Off Colors")]

    [SerializeField]
    ColorBlock offBlock;

    [SerializeField]
    [Header("On Colors")]
    ColorBlock onBlock;

    public Image off_icon;

    [SerializeField]
    public bool isOn = true;

    public void Set(bool isOn)
    {
        if (isOn)
        {
            button.colors = onBlock;
        }
        else
        {
            button.colors = offBlock;
        }

        // The argument shadows the field, hence the this prefix.
        this.isOn = isOn;
        off_icon.enabled = !isOn;
    }
}
