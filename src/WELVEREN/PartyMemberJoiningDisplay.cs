using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    /// <summary>
    /// Controls the display of a person attempting to join the party
    /// </summary>
    public class PartyMemberJoiningDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image fill;

        /// <summary>
        /// Reads the fill every frame only while the bar is active; PartyDisplay turns it on and
        /// off.
        /// </summary>
        private void Update()
        {
            // Update the amount to fill on the bar display
            fill.fillAmount = PartyManager.instance.JoinFillAmount;
        }
    }
}
