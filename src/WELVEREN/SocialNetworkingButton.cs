/*
 * Subscribes UpdateButton to PartyManager's player-added and player-removed events while the
 * component is enabled.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SocialNetworkingButton : MonoBehaviour
    {
        private void OnEnable()
        {
            PartyManager.onPlayerAdded += UpdateButton;
            PartyManager.onPlayerRemoved += UpdateButton;
        }

        /// <summary>
        /// Unsubscribing here stops the static events from calling into a disabled or destroyed
        /// component.
        /// </summary>
        private void OnDisable()
        {
            PartyManager.onPlayerAdded -= UpdateButton;
            PartyManager.onPlayerRemoved -= UpdateButton;
        }

        private void UpdateButton(PartyMember member)
        {
        }
    }
}
