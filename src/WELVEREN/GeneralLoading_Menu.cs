/*
 * Holds a loading screen's menu reference and replaces its status text on request.
 */
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class GeneralLoading_Menu : MonoBehaviour
    {
        public WELVERENMenu Menu;
        [SerializeField]
        private TextMeshProUGUI status_text;

        public void SetStatusText(string message)
        {
            status_text.text = message;
        }
    }
}
