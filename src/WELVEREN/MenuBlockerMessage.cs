/*
 * Menu that shows a text message and can be opened in forced mode. OpenForced sets the forced
 * flag, and the flag is cleared whenever the object is disabled.
 */
using Michsky.UI.Zone;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class MenuBlockerMessage : Menu
    {
        public TextMeshProUGUI message;
        public bool forced;

        public void SetMessage(string message)
        {
            this.message.text = message;
        }

        public void OpenForced()
        {
            gameObject.SetActive(true);
            forced = true;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            forced = false;
        }
    }
}
