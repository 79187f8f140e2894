/*
 * Holds the rect, icon and text of one watch notification entry; the icon is hidden when marked
 * read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class OnWatchNotification : MonoBehaviour
    {
        public RectTransform rectTransform;

        public Image icon;
        public Text text;
    }
}
