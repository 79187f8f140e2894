/*
 * Each frame, tints an image with one color while the linked menu's object is active in the
 * hierarchy and with another color otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetColorIfMenuActive : MonoBehaviour
{
    public Color menuOpen;
    public Color menuClosed;
    public WELVEREN.Menu myMenu;
    public Image myImage;

    // Update is called once per frame
    private void Update()
    {
        myImage.color = myMenu.gameObject.activeInHierarchy ? menuOpen : menuClosed;
    }
}
