/*
 * Builds a character's button prompts from two parallel lists, one of controls and one of
 * messages, which UpdateUI rebuilds on inventory updates and on staggered frames. The steps run in
 * a fixed order: held item and vehicle, detection, moveable, ragdoll, then skin ability. Each may
 * clear and replace what came before, so later steps win. Setup then maps the lists onto pooled
 * OnScreenControl rows, cloning the first row when more are needed and hiding any extra rows.
 * showDetectionControls switches to a mode that also drives the item name and tip panel.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using WELVEREN;

namespace WELVEREN {
    public class OnScreenControls : MonoBehaviour {
        public CharacterUI myCharacterUI;
        public List<OnScreenControl> onScreenControls;
        Item detectedItem;
        Item.ItemState prevState;
        WELVERENObject lastDetectedObject;
        [SerializeField] bool showDetectionControls = false;
        WELVERENObject lastDetected;
        /// <summary>
        /// Message paired with ObjectAction when the skin ability is available.
        /// </summary>
        string Use_Ability = "Use Ability";

        List<GameControlSprite.Control> upperControlsList = new List<GameControlSprite.Control>();
        List<GameControlSprite.Control> previousUpperControlsList = new List<GameControlSprite.Control>();
        List<string> upperControlMessages = new List<string>();

        List<GameControlSprite.Control> lowerControlsList = new List<GameControlSprite.Control>();
        List<GameControlSprite.Control> previousLowerControlsList = new List<GameControlSprite.Control>();
        List<string> lowerControlMessages = new List<string>();

        /// <summary>
        /// This list and onScreenControlMessages stay index-aligned: every step adds, removes or
        /// clears both together, so entry i of one labels entry i of the other.
        /// </summary>
        List<GameControlSprite.Control> onScreenControlsList = new List<GameControlSprite.Control>();
        List<GameControlSprite.Control> concatenatedForSetup = new List<GameControlSprite.Control>();

        List<string> onScreenControlMessages = new List<string>();
        List<string> concatenatedStringsForSetup = new List<string>();

        bool movingMoveable;

        /// <summary>
        /// Two controls but one message. Setup pairs only up to the shorter list, so only
        /// ObjectAction is shown, labelled Begin Spectating.
        /// </summary>
        List<GameControlSprite.Control> cameraSwitchControls = new List<GameControlSprite.Control>() { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw };
        List<string> cameraSwitchMessages = new List<string> { "Begin Spectating" };
        private void Start() {
            //Subscribe to onInventoryUpdated so when we grab an item a new UI is generated based on the raw data
            myCharacterUI.Character.inventory.onInventoryUpdated += UpdateUI;
            UpdateUI();
        }
        /// <summary>
        /// The character UI or its character may already be gone during teardown, hence the checks
        /// before unsubscribing.
        /// </summary>
        private void OnDestroy() {
            if (myCharacterUI == null) {
                return;
            }
            if (myCharacterUI.Character == null) {
                return;
            }

            myCharacterUI.Character.inventory.onInventoryUpdated -= UpdateUI;
        }
        /// <summary>
        /// Spreads the rebuild across the party. With a party of 3, the character with playerId 1
        /// updates on frames 1, 4, 7 and so on.
        /// </summary>
        private void Update() {
            // Without a PartyManager, the size counts as 1, so the rebuild runs every frame.
            int partySize = PartyManager.instance ? PartyManager.PartySize : 1;
            int frameCount = Time.frameCount % partySize;
            if (partySize > 1 && frameCount != myCharacterUI.Character.playerId) {
                return;
            }
            WELVERENObject detected = myCharacterUI.Character.detection.CurrentDetectedObject;
            UpdateUI();
            lastDetected = detected;
        }
        /// <summary>
        /// The lists are cleared first so that every rebuild starts empty.
        /// </summary>
        void UpdateUI() {
            onScreenControlsList.Clear();
            onScreenControlMessages.Clear();
            // Runs before the character check because UpdateNameAndTip guards itself with
            // null-conditional access.
            if (showDetectionControls) {
                UpdateNameAndTip();
            }

            if (!myCharacterUI || !myCharacterUI.Character) {
                enabled = false;
                return;
            }
            // A dead character shows no name or tip panel.
            if (myCharacterUI.Character.dead) {
                itemNameAndTip.SetActive(false);
                // With baby respawns on, Setup gets the empty lists and so hides every row.
                // Otherwise only the spectate prompt is shown.
                if (GameMode.instance.AllowBabyRespawns) {
                    Setup(onScreenControlsList, onScreenControlMessages);
                    return;
                }
                Setup(cameraSwitchControls, cameraSwitchMessages);
                return;
            }
            // The order matters: moveable and passed-out states clear and override item, vehicle
            // and detection prompts, and the skin ability is added last.
            UpdateHeldItemAndVehicleControls();
            UpdateDetectionControls();
            UpdateMoveableControls();
            if (showDetectionControls == false) {
                UpdateRagdollControls();
            }
            UpdateSkinControls();
            Setup(onScreenControlsList, onScreenControlMessages);
        }

        /// <summary>
        /// Adds Use Ability under ObjectAction only if that control is not already listed, so an
        /// existing ObjectAction keeps its own label.
        /// </summary>
        void UpdateSkinControls() {
            if (showDetectionControls) {
                return;
            }

            if (myCharacterUI.Character.MySkinScript.CanUseSkinAbility()) {
                if (!onScreenControlsList.Contains(GameControlSprite.Control.ObjectAction)) {
                    onScreenControlsList.Add(GameControlSprite.Control.ObjectAction);
                    onScreenControlMessages.Add(Use_Ability);
                }
            }
        }
        /// <summary>
        /// Removes any control that the detected object also lists. For example, [Throw,
        /// ObjectAction] with an object listing ObjectAction becomes [Throw].
        /// </summary>
        void UpdateDetectionControls() {
            if (myCharacterUI.Character.detection.CurrentDetectedObject != null) {
                // Stepping i back after RemoveAt re-checks the element that moved into slot i.
                for (int i = 0; i < onScreenControlsList.Count; i++) {
                    if (myCharacterUI.Character.detection.CurrentDetectedObject.DetectedControls.Contains(onScreenControlsList[i])) {
                        onScreenControlsList.RemoveAt(i);
                        onScreenControlMessages.RemoveAt(i);
                        i--;
                    }
                }

                // In detection mode, the object's own controls and messages are added when nothing
                // was detected before or when it differs from lastDetectedObject.
                if (showDetectionControls) {
                    if (somethingWasDetectedPreviously == false) {
                        onScreenControlsList.AddRange(myCharacterUI.Character.detection.CurrentDetectedObject.DetectedControls);
                        onScreenControlMessages.AddRange(myCharacterUI.Character.detection.CurrentDetectedObject.DetectedMessages);
                    } else if (myCharacterUI.Character.detection.CurrentDetectedObject != lastDetectedObject) {
                        onScreenControlsList.AddRange(myCharacterUI.Character.detection.CurrentDetectedObject.DetectedControls);
                        onScreenControlMessages.AddRange(myCharacterUI.Character.detection.CurrentDetectedObject.DetectedMessages);
                    } else {
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// A held item counts only with no vehicle, or in a vehicle that allows item use.
        /// </summary>
        void UpdateHeldItemAndVehicleControls() {
            if (myCharacterUI.Character.inventory.curItem != null && (myCharacterUI.Character.myVehicle == null || myCharacterUI.Character.myVehicle.allowItemUse)) {
                // An item being dropped is shown only in detection mode, and an item in any other
                // state only outside it; in the other case this returns with the list untouched.
                if (myCharacterUI.Character.inventory.curItem.GetItemState() == Item.ItemState.BeingDropped) {
                    if (!showDetectionControls) {
                        return;
                    }
                } else {
                    if (showDetectionControls) {
                        return;
                    }
                }

                // The item's controls, then any vehicle controls, replace everything gathered so
                // far.
                onScreenControlsList.Clear();
                onScreenControlMessages.Clear();
                if (myCharacterUI.Character.inventory.curItem.GetItemControls() != null) {
                    onScreenControlsList.AddRange(myCharacterUI.Character.inventory.curItem.GetItemControls());
                    onScreenControlMessages.AddRange(myCharacterUI.Character.inventory.curItem.GetItemControlMessages());
                }

                if (myCharacterUI.Character.myVehicle != null) {
                    onScreenControlsList.AddRange(myCharacterUI.Character.myVehicle.GetVehicleControls());
                    onScreenControlMessages.AddRange(myCharacterUI.Character.myVehicle.GetVehicleMessages());
                }
                return;
            }

            // Reached when there is no usable item; outside detection mode, the vehicle's controls
            // replace the list.
            if (myCharacterUI.Character.myVehicle != null) {
                if (!showDetectionControls) {
                    onScreenControlsList.Clear();
                    onScreenControlMessages.Clear();
                    onScreenControlsList.AddRange(myCharacterUI.Character.myVehicle.GetVehicleControls());
                    onScreenControlMessages.AddRange(myCharacterUI.Character.myVehicle.GetVehicleMessages());
                }
            }
        }

        /// <summary>
        /// A held moveable always clears the list, and its moving controls are added only in
        /// detection mode. Outside that mode, only the later ragdoll and skin steps can add prompts
        /// back.
        /// </summary>
        void UpdateMoveableControls() {
            if (myCharacterUI.Character.inventory.GetMoveable() != null) {
                onScreenControlsList.Clear();
                onScreenControlMessages.Clear();

                if (showDetectionControls == true) {
                    onScreenControlsList.AddRange(myCharacterUI.Character.inventory.GetMoveable().GetMovingControls());
                    onScreenControlMessages.AddRange(myCharacterUI.Character.inventory.GetMoveable().GetMovingMessages());
                }
            }
        }

        /// <summary>
        /// Babies are skipped; any other character is treated as a Daddy here.
        /// </summary>
        void UpdateRagdollControls() {
            if (myCharacterUI.Character.characterType == CharacterType.Baby) {
                return;
            }
            Daddy daddyCharacter = myCharacterUI.Character as Daddy;

            // While passed out, only the passed-out controls remain.
            if (daddyCharacter.GetPassedOut()) {
                onScreenControlsList.Clear();
                onScreenControlMessages.Clear();
                onScreenControlsList.AddRange(daddyCharacter.GetPassedOutControls());
                onScreenControlMessages.AddRange(daddyCharacter.GetPassedOutMessage());
            }
        }

        void Setup() {
            concatenatedForSetup.Clear();
            concatenatedStringsForSetup.Clear();
            for (int i = 0; i < upperControlsList.Count; i++) {
                concatenatedForSetup.Add(upperControlsList[i]);
            }
            for (int i = 0; i < lowerControlsList.Count; i++) {
                concatenatedForSetup.Add(lowerControlsList[i]);
            }

            for (int i = 0; i < upperControlMessages.Count; i++) {
                concatenatedStringsForSetup.Add(upperControlMessages[i]);
            }
            for (int i = 0; i < lowerControlMessages.Count; i++) {
                concatenatedStringsForSetup.Add(lowerControlMessages[i]);
            }
            Setup(concatenatedForSetup, concatenatedStringsForSetup);
        }
        /// <summary>
        /// Pairs controls and messages up to the shorter list, reusing pooled rows and cloning row
        /// 0 under this transform when more are needed, so the pool must start with at least one
        /// row.
        /// </summary>
        void Setup(List<GameControlSprite.Control> controls, List<string> controlMessages) {
            for (int i = 0; i < controls.Count && i < controlMessages.Count; i++) {
                OnScreenControl setup;
                if (i < onScreenControls.Count) {
                    setup = onScreenControls[i];
                } else {
                    setup = Instantiate(onScreenControls[0], transform);
                    onScreenControls.Add(setup);
                }

                setup.Setup(controls[i], controlMessages[i], myCharacterUI.Character);
                setup.gameObject.SetActive(true);
                // In a vehicle, rows labelled Move are hidden, and so is any control already shown
                // by an earlier visible row.
                if (myCharacterUI.Character.myVehicle) {
                    if (controlMessages[i] == "Move") {
                        setup.gameObject.SetActive(false);
                    }
                    // Only visible earlier rows count, so a hidden duplicate does not hide a later
                    // one. For example, [Throw, Move, Throw] shows only the first Throw.
                    for (int j = i; j > 0; j--) {
                        if (onScreenControls[j - 1].sprite.control == controls[i] && onScreenControls[j - 1].gameObject.activeInHierarchy) {
                            setup.gameObject.SetActive(false);
                        }
                    }
                }
            }
            // t is the number of rows filled above, so every pooled row from t onward is hidden.
            int t = controls.Count;
            if (controlMessages.Count < t) {
                t = controlMessages.Count;
            }
            for (int i = t; i < onScreenControls.Count; i++) {
                onScreenControls[i].gameObject.SetActive(false);
            }
            // Lets DisableAll know that rows may be visible again.
            active = true;
        }

        /// <summary>
        /// True after Setup and false after DisableAll.
        /// </summary>
        bool active;
        void DisableAll() {
            //If we are already disabled, no need to continue disabling...
            if (active == false) {
                return;
            }
            for (int i = 0; i < onScreenControls.Count; i++) {
                onScreenControls[i].gameObject.SetActive(false);
            }
            active = false;
        }

        bool isDetectedItem = false;
        bool somethingWasDetectedPreviously = false;
        string itemName;
        string itemTip;
        public TextMeshProUGUI itemNameText;
        public TextMeshProUGUI itemTipText;
        /// <summary>
        /// Panel holding the name and tip texts; tipObject is the tip part inside it.
        /// </summary>
        public GameObject itemNameAndTip;
        public GameObject tipObject;
        
        /// <summary>
        /// Priority is the detected object, then a held moveable, then a held item being dropped;
        /// otherwise the panel is hidden.
        /// </summary>
        void UpdateNameAndTip() {
            if (myCharacterUI?.Character?.detection?.CurrentDetectedObject) {
                itemName = myCharacterUI.Character.detection.CurrentDetectedObject.GetWELVERENName();
                itemTip = myCharacterUI.Character.detection.CurrentDetectedObject.GetWELVERENTip();
                // The tip shows only when it is non-empty and party member 0's showBlueTextTips
                // setting is on, whichever character this is.
                tipObject.SetActive(!itemTip.Equals(string.Empty) && PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.showBlueTextTips);
                itemNameText.text = itemName;
                itemTipText.text = itemTip;
                itemNameAndTip.SetActive(true);
            } else if (myCharacterUI?.Character?.inventory?.GetMoveable() != null) {
                itemName = myCharacterUI.Character.inventory.GetMoveable().GetWELVERENName();
                itemTip = myCharacterUI.Character.inventory.GetMoveable().GetWELVERENTip();
                tipObject.SetActive(!itemTip.Equals(string.Empty) && PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.showBlueTextTips);
                itemNameText.text = itemName;
                itemTipText.text = itemTip;
                itemNameAndTip.SetActive(true);
            } else if (myCharacterUI?.Character?.inventory?.curItem) {
                if (myCharacterUI?.Character?.inventory?.curItem?.GetItemState() == Item.ItemState.BeingDropped) {
                    itemName = myCharacterUI.Character.inventory.curItem.GetWELVERENName();
                    itemTip = myCharacterUI.Character.inventory.curItem.GetWELVERENTip();
                    tipObject.SetActive(!itemTip.Equals(string.Empty) && PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.showBlueTextTips);
                    itemNameText.text = itemName;
                    itemTipText.text = itemTip;
                    itemNameAndTip.SetActive(true);
                } else {
                    itemNameAndTip.SetActive(false);
                }
            } else {
                itemNameAndTip.SetActive(false);                
            }
        }                
    }
}
