/*
 * Shows or hides a tooltip panel with a WELVERENButton's title and description, and is called
 * every frame from the cursor's hover step.
 */
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class WELVERENTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI description;

        public void DisplayTip(WELVERENButton button)
        {
            // A null button or an empty title hides the panel; with only the title empty, both
            // texts are still written.
            if(button == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(!string.IsNullOrEmpty(button.TooltipTitle));
            title.text = button.TooltipTitle;
            description.text = button.TooltipDescription;
        }
    }
}
