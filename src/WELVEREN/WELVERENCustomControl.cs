/*
 * A button row for one rebindable action. Its public fields name the Rewired action to bind and,
 * optionally, an axis and the half of that axis. Setup shows the name of the bound element, or
 * "MISSING" when there is no binding. Subclasses override Setup to show the binding in another
 * form.
 */
namespace WELVEREN
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Rewired;

    public class WELVERENCustomControl : WELVERENButton
    {
        [SerializeField] private TextMeshProUGUI title_text;
        public string ActionDescriptiveName = "CameraToggle";
        /// <summary>
        /// When this is empty, rebinding uses ActionDescriptiveName instead.
        /// </summary>
        public string AxisName = "";
        public AxisRange AxisRange = AxisRange.Positive;
        [SerializeField] private TextMeshProUGUI elementIdentifier_text;
        public Pole pole;
        /// <summary>
        /// Can be run from the inspector's context menu to copy the action name into the title.
        /// </summary>
        [ContextMenu("Set Title")]
        public void SetTitle()
        {
            title_text.text = ActionDescriptiveName;
        }
        public virtual void Setup(ActionElementMap elementMap, Controller c)
        {
            if (elementMap == null)
            {
                elementIdentifier_text.text = "MISSING";
                return;
            }

            elementIdentifier_text.text = elementMap.elementIdentifierName;
        }
    }
}
