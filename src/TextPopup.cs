/*
 * Sets the popup's text, then fires the animator's Popup trigger to show it.
 */
using UnityEngine;
using TMPro;

public class TextPopup : MonoBehaviour
{
    public Animator anim;
    public TextMeshProUGUI message;

    const string POPUP = "Popup";
    public void ShowPopup(string message)
    {
        this.message.text = message;
        anim.SetTrigger(POPUP);
    }
}
