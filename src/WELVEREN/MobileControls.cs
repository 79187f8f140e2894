/*
 * Runs a single on-screen touch control overlay that either shows gameplay buttons for a character
 * or spectator, or lets the player move and resize those controls in edit mode. Create or
 * CreateEditMode instantiates the prefab into the static instance, and Awake records each editable
 * element's prefab position and size as defaults before any saved layout is applied. SetCharacter
 * then loads the character's saved layout, and Update toggles buttons each frame from inventory,
 * vehicle, buff and death state. In edit mode Update drags the selected element under the pointer
 * and scales the last selected one from a slider. SaveControlsAndExit writes the layout to the
 * first party member's save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired.ComponentControls;
using Homebrew;

namespace WELVEREN
{
    public class MobileControls : MonoBehaviour
    {
        /// <summary>
        /// None is normal play; EditMode makes Update skip gameplay logic and the self-destroy
        /// check, so the layout can be edited with no character at all.
        /// </summary>
        public enum EditState { None, EditMode };

        [SerializeField] EditState editState = EditState.None;
        public EditState State => editState;

        /// <summary>
        /// The one live overlay; Create and CreateEditMode refuse to make a second while this
        /// refers to a live object.
        /// </summary>
        public static MobileControls instance;

        [Foldout("Buttons", false)]
        [SerializeField]
        TouchButton interact, useButton, confirmDropButton, throwButton, dropButton, cancelDropButton;

        [Foldout("Regions", false)]
        [SerializeField]
        TouchJoystick joystick;


        [Foldout("Stance", false)]
        [SerializeField]
        Sprite crouch;
        [Foldout("Stance", false)]
        [SerializeField]
        Sprite stand;
        [Foldout("Stance", false)]
        [SerializeField]
        Image stanceControlImage;

        [SerializeField]
        Image useItemImage;

        [SerializeField] [Foldout("Setup", false)] MobileControlIcons icons;

        [Foldout("Setup", false)]
        [SerializeField]
        GameObject mainControls;
        [Foldout("Setup", false)]
        [SerializeField]
        GameObject heartGame;
        [Foldout("Setup", false)]
        [SerializeField]
        GameObject mainButtons;
        [Foldout("Setup", false)]
        [SerializeField]
        GameObject spectating;
        [SerializeField] [Foldout("Setup", false)] 
        GameObject beginSpectating;

        [SerializeField] [Foldout("Inventory", false)]
        InventoryUI inventoryUI;
        [SerializeField]
        Canvas canvas;

        [Foldout("Debug", false)]
        [SerializeField] Character myCharacter;
        [Foldout("Debug", false)]
        [SerializeField] Spectator linkedSpectator;

        [Foldout("Edit Mode (Debug)", false)]
        [SerializeField]
        RectTransform toEdit;
        /// <summary>
        /// Element the scaling slider acts on; it stays set after the drag target is cleared, so
        /// the slider keeps working on the last touched element.
        /// </summary>
        RectTransform lastEdit;
        /// <summary>
        /// Pointer-to-element offset captured when a drag starts and subtracted each edit frame, so
        /// the element keeps its grab point instead of jumping to the pointer.
        /// </summary>
        [Foldout("Edit Mode (Debug)", false)]
        [SerializeField] Vector3 offset;
        /// <summary>
        /// Saved layouts are applied to this list by index, so its order and length must match the
        /// save; removing or reordering entries puts saved positions onto the wrong elements.
        /// </summary>
        [Header("Do Not Remove Elements Please.")]
        [SerializeField] [Foldout("Edit Mode (Setup)", false)]
        List<RectTransform> editableElements;

        [Foldout("Edit Mode (Setup)", false)]
        [SerializeField]
        GameObject[] toDisableInEditMode, toEnableInEditMode;

        /// <summary>
        /// Controls mirrored by FlipControls: left-side ones are re-anchored to the right edge and
        /// right-side ones to the left edge.
        /// </summary>
        [SerializeField][Foldout("Edit Mode (Setup)", false)]
        RectTransform[] leftSideElements, rightSideElements;
        /// <summary>
        /// Touch areas for moving and looking; each covers half the screen, FlipControls swaps the
        /// halves, and the edit-mode zones get the same values.
        /// </summary>
        [Foldout("Edit Mode (Setup)", false)]
        [SerializeField] RectTransform joystickZone, lookZone;
        [Foldout("Edit Mode (Setup)", false)]
        [SerializeField]
        RectTransform editJoystickZone, editLookZone;
        [SerializeField] [Foldout("Edit Mode (Setup)", false)]
        Image joystickEditButton;
        [SerializeField] [Foldout("Edit Mode (Setup)", false)]
        InventorySlotUI[] inventorySlots;
        [SerializeField] [Foldout("Edit Mode (Setup)", false)]
        ToggleButton flipControlsToggle;
        [SerializeField] [Foldout("Edit Mode (Setup)", false)]
        ToggleButton lockJoystick;
        [Foldout("Edit Mode (Setup)", false)]
        [SerializeField] WELVERENSlider scalingSlider;
        [SerializeField] [Foldout("Edit Mode (Setup)", false)]
        WELVERENSlider lookSensitivity;
        [SerializeField] [Foldout("Edit Mode (Setup)", false)]
        TextMeshProUGUI toScaleName;

        /// <summary>
        /// True while the layout is mirrored; each FlipControls call toggles it, and it is written
        /// to the save.
        /// </summary>
        bool flipped;

        /// <summary>
        /// Prefab position and size per editable element, at the same index as editableElements,
        /// used by RestoreDefaults and as the 1.0 reference of the scaling slider.
        /// </summary>
        MobileControlsSave.ControlsSave[] defaults;

        /// <summary>
        /// After this the caller must call SetCharacter or SetSpectator before the first Update, or
        /// Update destroys the overlay.
        /// </summary>
        public static void Create()
        {
            if (instance != null)
            {
                Debug.LogError("Mobile Controls already exist.");
                return;
            }

            instance = Instantiate(Resources.Load<MobileControls>("Mobile/MobileControls"));
        }

        public static void CreateEditMode()
        {
            if (instance != null)
            {
                Debug.LogError("Mobile Controls already exist.");
                return;
            }

            instance = Instantiate(Resources.Load<MobileControls>("Mobile/MobileControls"));
            instance.SetEditMode(EditState.EditMode);
        }

        /// <summary>
        /// Clearing the spectator makes Update take the character branch, and the character's saved
        /// layout replaces the prefab layout.
        /// </summary>
        public void SetCharacter(Character character)
        {
            myCharacter = character;
            linkedSpectator = null;
            inventoryUI.SetCharacter(myCharacter);
            LoadSaveConfig(myCharacter.GetLinkedSaveData().MobileControls);

        }

        /// <summary>
        /// The layout is left as it is; Update then shows only the look controls and the spectating
        /// panel.
        /// </summary>
        public void SetSpectator(Spectator spectator)
        {
            linkedSpectator = spectator;
            myCharacter = null;
        }

        /// <summary>
        /// Runs during Instantiate, before SetCharacter or SetEditMode can apply a save, so the
        /// captured values are the prefab layout.
        /// </summary>
        private void Awake()
        {
            defaults = new MobileControlsSave.ControlsSave[editableElements.Count];
            for (int i = 0; i < defaults.Length; i++)
            {
                defaults[i] = new MobileControlsSave.ControlsSave(editableElements[i]);
            }
        }

        /// <summary>
        /// Reports whether the current vehicle lists Drop among its controls; myCharacter must be
        /// set.
        /// </summary>
        private bool VehicleUsesDropButton()
        {
            if (myCharacter.myVehicle == null)
                return false;

            foreach (var control in myCharacter.myVehicle.GetVehicleControls())
            {
                if (control == GameControlSprite.Control.Drop)
                    return true;
            }

            return false;
        }

        private void Update()
        {
            if (editState == EditState.EditMode)
            {
                UpdateEditMode();
                return;
            }

            // Outside edit mode the overlay has nothing to drive without a character or spectator,
            // so it removes itself.
            if (myCharacter == null && linkedSpectator == null)
            {
                Destroy(gameObject);
                return;
            }

            if (myCharacter != null)
            {

                // While the held item is being dropped, the interact, use and throw buttons are
                // hidden and only confirm or cancel drop remain.
                bool DroppingItem = myCharacter.inventory.curItem != null && myCharacter.inventory.curItem.CurrentItemState == Item.ItemState.BeingDropped;

                interact.gameObject.SetActive(myCharacter.detection.CurrentDetectedObject != null && !DroppingItem);
                throwButton.gameObject.SetActive(myCharacter.inventory.curItem != null && !DroppingItem);
                useButton.gameObject.SetActive(myCharacter.inventory.curItem != null && !DroppingItem);
                confirmDropButton.gameObject.SetActive(DroppingItem);

                // In a vehicle the cancel-drop button stands in for the vehicle's Drop control, so
                // its visibility follows the vehicle's controls rather than the item state, and it
                // is kept interactable.
                if (myCharacter.myVehicle != null)
                {
                    cancelDropButton.gameObject.SetActive(VehicleUsesDropButton());
                    cancelDropButton.interactable = true;
                }
                else
                {
                    cancelDropButton.gameObject.SetActive(DroppingItem);
                }


                UpdateUseImage();

                heartGame.gameObject.SetActive(myCharacter.buffManager.ContainsBuff(typeof(PassedOutDebuff)));

                // heartGame is set just above because its activeSelf is read here: movement
                // controls hide while the passed-out minigame runs, the game is paused or chat is
                // being typed.
                mainControls.gameObject.SetActive(!myCharacter.IsPaused() && !heartGame.gameObject.activeSelf && !myCharacter.chatBox.IsTyping());
                mainButtons.gameObject.SetActive(true);
                inventoryUI.gameObject.SetActive(true);

                spectating.gameObject.SetActive(false);

                // mainButtons is re-enabled each frame above, so hiding it here lasts only while
                // the character is dead and the game mode forbids respawning for its type.
                if(myCharacter.dead && GameMode.instance)
                {
                    // && binds tighter than ||, so this reads (babies cannot respawn and this is a
                    // baby) or (daddies cannot respawn and this is a daddy).
                    if (!GameMode.instance.AllowBabyRespawns && myCharacter.characterType == CharacterType.Baby ||
                        !GameMode.instance.AllowDaddyRespawns && myCharacter.characterType == CharacterType.Daddy)
                    {
                        beginSpectating.gameObject.SetActive(true);
                        mainButtons.gameObject.SetActive(false);
                    }
                }


                // The button shows the stance it would switch to: stand while crawling, crouch
                // otherwise.
                if (myCharacter.stance.GetCurrentStance() == Stance.StanceState.Crawling)
                    stanceControlImage.sprite = stand;
                else stanceControlImage.sprite = crouch;

            }

            else
            {
                // Spectators keep the look controls but get no action buttons or inventory.
                heartGame.gameObject.SetActive(false);
                mainControls.gameObject.SetActive(true);
                mainButtons.gameObject.SetActive(false);
                inventoryUI.gameObject.SetActive(false);
                spectating.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Forces every action button visible so each can be positioned whatever the character
        /// state, then drags the selected element and applies the slider scale.
        /// </summary>
        private void UpdateEditMode()
        {
            joystickEditButton.raycastTarget = true;
            interact.interactable = true;
            throwButton.gameObject.SetActive(true);
            dropButton.gameObject.SetActive(true);
            interact.gameObject.SetActive(true);
            useButton.gameObject.SetActive(true);
            confirmDropButton.gameObject.SetActive(false);
            cancelDropButton.gameObject.SetActive(false);
            heartGame.gameObject.SetActive(false);
            mainControls.gameObject.SetActive(true);


            // Example: offset (10,-10) with the pointer at (300,300) puts the element at
            // (290,310).
            if (toEdit != null)
                toEdit.transform.position = Input.mousePosition - offset;

            UpdateScale();
        }

        /// <summary>
        /// Called when a drag starts on an element, or with null to end it; ending a drag leaves
        /// lastEdit and the slider as they were.
        /// </summary>
        public void SetEditTarget(RectTransform rect)
        {
            toEdit = rect;

            if (rect != null)
            {
                // Example: an element at (200,100) grabbed at (210,90) gives offset (10,-10).
                offset = Input.mousePosition - rect.transform.position;
                SetLastEdit(toEdit);
            }

        }

        void SetLastEdit(RectTransform r)
        {
            lastEdit = r;

            // With no element the name is cleared and the slider hidden, so UpdateScale has
            // nothing to resize.
            if(r != null)
            {
                toScaleName.text = lastEdit.gameObject.name;
                SetupScaler();
                scalingSlider.gameObject.SetActive(true);
            }
            else
            {
                toScaleName.text = string.Empty;
                scalingSlider.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the slider to the current width over the prefab width; a button 150 wide with
        /// prefab width 100 reads 1.5. lastEdit must be in editableElements, since its index
        /// selects the default.
        /// </summary>
        void SetupScaler()
        {
            int index = editableElements.IndexOf(lastEdit);
            var defaultRect = defaults[index];
            Vector2 defaultSize = defaultRect.SizeDelta;
            float current = lastEdit.sizeDelta.x / defaultSize.x;
            scalingSlider.Slider.value = current;
        }

        /// <summary>
        /// Runs every edit frame and scales the whole prefab size by the slider, so prefab (100,80)
        /// at 1.5 becomes (150,120) and the prefab aspect ratio is restored.
        /// </summary>
        void UpdateScale()
        {
            if (lastEdit != null)
            {
                int index = editableElements.IndexOf(lastEdit);

                var defaultRect = defaults[index];
                Vector2 defaultSize = defaultRect.SizeDelta;
                lastEdit.sizeDelta = defaultSize * scalingSlider.Slider.value;
            }
        }

        public void ClearTarget()
        {
            SetEditTarget(null);
        }

        /// <summary>
        /// Chooses the use-button icon by priority: the item's own override, then drink, eat,
        /// shoot, then the generic icon; with no held item the sprite is cleared.
        /// </summary>
        void UpdateUseImage()
        {
            if (myCharacter.inventory.curItem == null)
            {
                useItemImage.sprite = null;
                return;
            }

            Item curItem = myCharacter.inventory.curItem;

            if (curItem.mobileUseItemOverride != null)
            {
                useItemImage.sprite = curItem.mobileUseItemOverride;
                return;
            }

            if (curItem is Drinkable)
            {
                useItemImage.sprite = icons.drink;
                return;
            }

            if (curItem is Edible)
            {
                useItemImage.sprite = icons.eat;
                return;
            }

            if (curItem is ParticleGun || curItem is Gun<Item>)
            {
                useItemImage.sprite = icons.shoot;
                return;
            }

            //fallback if no controls match.
            useItemImage.sprite = icons.generic;
        }

        /// <summary>
        /// A missing or empty list keeps the current layout. Flipping only goes from unflipped to
        /// flipped, and it happens before positions are written, since FlipControls negates x and
        /// would otherwise mirror the saved positions.
        /// </summary>
        void LoadSaveConfig(MobileControlsSave save)
        {
            if (save.Controls == null || save.Controls.Count == 0) return;

            if (save.Flipped && !flipped)
            {
                FlipControls();
            }

            if(lockJoystick)
            {
                joystick.snapStickToTouch = !lockJoystick;
            }

            // The save must not hold more entries than editableElements, since entries are matched
            // to elements by index.
            for (int i = 0; i < save.Controls.Count; i++)
            {
                editableElements[i].anchoredPosition = save.Controls[i].AnchoredPosition;
                editableElements[i].sizeDelta = save.Controls[i].SizeDelta;
            }
        }

        public void SetInEditMode()
        {
            SetEditMode(EditState.EditMode);
        }

        /// <summary>
        /// Shows or hides the edit-only objects and the joystick edit button, and labels inventory
        /// slots "Inventory slot 1" onward.
        /// </summary>
        void SetEditMode(EditState editState)
        {
            this.editState = editState;

            foreach (var toDisable in toDisableInEditMode)
                toDisable.gameObject.SetActive(editState != EditState.EditMode);

            foreach (var toEnable in toEnableInEditMode)
                toEnable.gameObject.SetActive(editState == EditState.EditMode);

            joystickEditButton.gameObject.SetActive(editState == EditState.EditMode);
            joystickEditButton.raycastTarget = true;

            for (int i = 0; i < inventorySlots.Length; i++)
            {
                inventorySlots[i].itemName.text = "Inventory slot " + (i + 1);
            }

            // On the title screen no character has supplied a layout, so the first party member's
            // saved one is loaded.
            if (myCharacter == null && PartyManager.instance && PartyManager.instance.PartyMembers.Count > 0)
            {
               
                LoadSaveConfig(PartyManager.instance.PartyMembers[0].GameSaveData.MobileControls);
            }
        }

        /// <summary>
        /// Mirrors the layout horizontally and toggles flipped; calling it twice restores the
        /// original anchors and positions.
        /// </summary>
        public void FlipControls()
        {
            flipped = !flipped;

            for (int i = 0; i < leftSideElements.Length; i++)
            {
                // Negating x keeps the same distance from the opposite edge: 120 from the left
                // edge becomes -120 from the right edge.
                float startingPos = leftSideElements[i].anchoredPosition.x;

                if (flipped)
                {
                    // An element already on the target edge is skipped whole, keeping its position
                    // unchanged.
                    if (leftSideElements[i].anchorMin.x == 1.0f && leftSideElements[i].anchorMax.x == 1.0f)
                    {
                        Debug.Log("Element is already flipped.");
                        continue;
                    }
                    leftSideElements[i].anchorMin = new Vector2(1.0f, leftSideElements[i].anchorMin.y);
                    leftSideElements[i].anchorMax = new Vector2(1.0f, leftSideElements[i].anchorMax.y);
                }
                else
                {
                    if (leftSideElements[i].anchorMin.x == 0.0f && leftSideElements[i].anchorMax.x == 0.0f)
                    {
                        Debug.Log("Element is already not flipped.");
                        continue;
                    }
                    leftSideElements[i].anchorMin = new Vector2(0, leftSideElements[i].anchorMin.y);
                    leftSideElements[i].anchorMax = new Vector2(0, leftSideElements[i].anchorMax.y);
                }

                // A non-centred pivot moves to the side of the new anchor so the negated position
                // mirrors the element; a centred pivot already mirrors.
                if (leftSideElements[i].pivot.x != 0.5f)
                    leftSideElements[i].pivot = new Vector2(leftSideElements[i].anchorMin.x, leftSideElements[i].pivot.y);

                leftSideElements[i].anchoredPosition = new Vector2(-startingPos, leftSideElements[i].anchoredPosition.y);

            }

            // Same steps as the left-side loop with the edges reversed.
            for (int i = 0; i < rightSideElements.Length; i++)
            {
                float startingPos = rightSideElements[i].anchoredPosition.x;

                if (flipped)
                {

                    if (rightSideElements[i].anchorMin.x == 0.0f && rightSideElements[i].anchorMax.x == 0.0f)
                    {
                        Debug.Log("Element is already flipped.");
                        continue;
                    }

                    rightSideElements[i].anchorMin = new Vector2(0, rightSideElements[i].anchorMin.y);
                    rightSideElements[i].anchorMax = new Vector2(0, rightSideElements[i].anchorMax.y);
                }
                else
                {
                    if (rightSideElements[i].anchorMin.x == 1.0f && rightSideElements[i].anchorMax.x == 1.0f)
                    {
                        Debug.Log("Element is already not flipped.");
                        continue;
                    }

                    rightSideElements[i].anchorMin = new Vector2(1.0f, rightSideElements[i].anchorMin.y);
                    rightSideElements[i].anchorMax = new Vector2(1.0f, rightSideElements[i].anchorMax.y);
                }

                if (rightSideElements[i].pivot.x != 0.5f)
                    rightSideElements[i].pivot = new Vector2(rightSideElements[i].anchorMin.x, rightSideElements[i].pivot.y);

                rightSideElements[i].anchoredPosition = new Vector2(-startingPos, rightSideElements[i].anchoredPosition.y);
            }

            // Unflipped, the joystick zone covers the left half and the look zone the right half;
            // flipped swaps them. Offsets are zeroed so each zone fills its anchor range exactly.
            if (flipped)
            {
                editJoystickZone.anchorMin = joystickZone.anchorMin = new Vector2(0.5f, 0.0f);
                editJoystickZone.anchorMax = joystickZone.anchorMax = Vector2.one;
                editJoystickZone.offsetMin = joystickZone.offsetMin = Vector2.zero;
                editJoystickZone.offsetMax = joystickZone.offsetMax = Vector2.zero;

                editLookZone.anchorMin = lookZone.anchorMin = Vector2.zero;
                editLookZone.anchorMax = lookZone.anchorMax = new Vector2(0.5f, 1.0f);
                editLookZone.offsetMin = lookZone.offsetMin = Vector2.zero;
                editLookZone.offsetMax = lookZone.offsetMax = Vector2.zero;
            }
            else
            {
                editJoystickZone.anchorMin = joystickZone.anchorMin = new Vector2(0f, 0.0f);
                editJoystickZone.anchorMax = joystickZone.anchorMax = new Vector2(0.5f, 1.0f);
                editJoystickZone.offsetMin = joystickZone.offsetMin = Vector2.zero;
                editJoystickZone.offsetMax = joystickZone.offsetMax = Vector2.zero;

                editLookZone.anchorMin = lookZone.anchorMin = new Vector2(0.5f, 0.0f);
                editLookZone.anchorMax = lookZone.anchorMax = Vector2.one;
                editLookZone.offsetMin = lookZone.offsetMin = Vector2.zero;
                editLookZone.offsetMax = lookZone.offsetMax = Vector2.zero;
            }
        }

        /// <summary>
        /// Unflips first because the defaults were recorded on the unflipped prefab, then writes
        /// back each prefab position and size, skipping missing elements.
        /// </summary>
        public void RestoreDefaults()
        {
            SetLastEdit(null);

            if (flipped)
            {
                FlipControls();
            }

            for (int i = 0; i < editableElements.Count; i++)
            {
                if (editableElements[i] == null)
                    continue;
                editableElements[i].anchoredPosition = defaults[i].AnchoredPosition;
                editableElements[i].sizeDelta = defaults[i].SizeDelta;
            }

        }

        /// <summary>
        /// On the title screen there is no character to return to, so the overlay is removed
        /// outright; in game it returns to normal play and asks the inventory UI to update the
        /// slots SetEditMode relabelled. Layout changes stay applied.
        /// </summary>
        public void ExitWithoutSaving()
        {
            //we're playing on titlescreen.
            if (myCharacter == null)
            {
                DestroyImmediate(gameObject);
                return;
            }
            
            SetEditMode(EditState.None);
            inventoryUI.UpdateSlots();
        }

        /// <summary>
        /// Stores the element layout, flip state, joystick lock as the inverse of snapStickToTouch,
        /// and look sensitivity in the first party member's data, saves, then exits like
        /// ExitWithoutSaving. With no party nothing is saved and edit mode stays on.
        /// </summary>
        public void SaveControlsAndExit()
        {
            if(PartyManager.instance == null || PartyManager.instance.PartyMembers.Count == 0)
            {
                Debug.LogError("No Party manager or party is empty. Could not save controls");
                return;
            }

            var data = PartyManager.instance.PartyMembers[0].GameSaveData;
            data.MobileControls = new MobileControlsSave(editableElements, flipped, !joystick.snapStickToTouch, lookSensitivity.Slider.value);
            PartyManager.instance.PartyMembers[0].SaveGame();

            Debug.Log("Successfully saved!");
            ExitWithoutSaving();
        }
    }
}
