/*
 * Picks between the D-pad and keyboard inventory layouts for the local character and shifts a rect
 * to match. Baby characters always get the keyboard layout.
 */
using Rewired;
using UnityEngine;

namespace WELVEREN
{
    public class InventoryPlatformController : MonoBehaviour {
        [SerializeField] GameObject dPadInventory;
        [SerializeField] GameObject keyboardInventory;
        [SerializeField] EnableDisableController enableDisableController;
        [SerializeField] ControlRectTransform controlRectTransform;

        CharacterUI characterUI;
        /// <summary>
        /// For a Baby, the enable/disable controller is switched off and the keyboard layout is
        /// forced on from the start.
        /// </summary>
        private void Start() {
            characterUI = GetComponentInParent<CharacterUI>();
            //If we are a child for some reason, don't turn ourself off
            if (characterUI.Character.characterType == CharacterType.Baby) {
                enableDisableController.enabled = false;
                dPadInventory.SetActive(false);
                keyboardInventory.SetActive(true);
            }
        }

        /// <summary>
        /// On a remote copy this component turns itself off on its first frame and then stops
        /// running.
        /// </summary>
        private void Update() {
            if (!characterUI.Character.phoView.IsMine) {
                enabled = false;
                return;
            }
            // The D-pad shows only for a non-Baby using a controller, and the keyboard layout is
            // always the opposite.
            dPadInventory.gameObject.SetActive(characterUI.Character.characterType != CharacterType.Baby && characterUI.Character.LinkedPartyMember.UsingController());
            keyboardInventory.gameObject.SetActive(!dPadInventory.gameObject.activeSelf);

            // Offset is 100 when any party member uses a controller and this is not a Baby;
            // otherwise it is 0.
            controlRectTransform.SetOffsetYStretch(PartyManager.AtLeastOneController && characterUI.Character.characterType != CharacterType.Baby ? 100 : 0);
        }
    }
}
