/*
 * Reflects a toggle's state by recoloring an image and showing only the matching one of the two
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleState : MonoBehaviour
{
    public Image image;
    public Color OnColor;
    public Color OffColor;

    public GameObject OnSprite;
    public GameObject OffSprite;

    public void OnValueChanged(bool isOn)
    {
        image.color = isOn ? OnColor : OffColor;
        OnSprite.SetActive(isOn);
        OffSprite.SetActive(!isOn);
    }
}
