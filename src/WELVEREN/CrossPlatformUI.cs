/*
 * Rewrites a status label every frame from the first party member's crossPlayEnabled setting and
 * the party-wide PartyManager.CanPlayCrossplatform flag.
 */
using UnityEngine;
using TMPro;

namespace WELVEREN
{
    public class CrossPlatformUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI status;
        private string enabledText = "<color=green>Enabled</color>";
        private string notPermittedText = "<color=red>Not Permitted By Party Member</color>";
        private string disabledText = "<color=red>Disabled</color>";

        private void Update()
        {
            // With an empty party there is no member 0 to read, so the label keeps its last text.
            if (PartyManager.PartySize == 0)
                return;

            bool LocalCrossPlayPermitted = PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.crossPlayEnabled;

            // Local on with the party allowed shows Enabled. Local on with the party not allowed
            // shows the not-permitted text. Local off shows Disabled whatever the party flag is.
            if (LocalCrossPlayPermitted == true && PartyManager.CanPlayCrossplatform == true)
            {
                status.text = enabledText;
            }
            else if (LocalCrossPlayPermitted == true && PartyManager.CanPlayCrossplatform == false)
            {
                    status.text = notPermittedText;
            }
            else
            {
                status.text = disabledText;
            }
        }
    }
}
