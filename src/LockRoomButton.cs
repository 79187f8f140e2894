/*
 * Flips a room's locked state on each Toggle call and updates the button's icon, label and locked
 * notice to match.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LockRoomButton : MonoBehaviour
{

    public bool isLocked = false;

    public Sprite locked;
    public Sprite unlocked;
    public Image pic;

    public TextMeshProUGUI text;
    public TextMeshProUGUI lockedDescription;

    public void Toggle()
    {
        // The label offers the opposite action, so a locked room shows Unlock room.
        isLocked = !isLocked;
        if (isLocked)
        {
            pic.sprite = locked;
            text.text = "Unlock room";
        }
        else
        {
            pic.sprite = unlocked;
            text.text = "Lock room";
        }
        lockedDescription.gameObject.SetActive(isLocked);
    }
}
