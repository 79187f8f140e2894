/*
 * Builds and drives a character customization screen for one party member at a time, with separate
 * Daddy and Baby sets of skin, hat, glasses and perk menus. GenerateMenu clones a reference menu
 * and button templates once, filling the eight-slot menus array that OpenMenu indexes.
 * ActivateForPartyMember then points the generated buttons, panel icons, tooltips, sliders and
 * preview image at the chosen member. The public hover, preview, cancel and equip handlers all
 * read or write current_editor's customization save, so ActivateForPartyMember must run before any
 * of them. A preview is written into the save at once and the prior item is kept in
 * cached_before_preview; OnDisable closes the open menu, reverts a pending preview and saves the
 * game.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class Customization_Menu : MonoBehaviour
    {
        /// <summary>
        /// Index into menus of the menu last opened, or -1 when none has been opened since the last
        /// disable. It keeps its value when OpenMenu toggles that menu shut, so a later OpenMenu
        /// with the same id toggles it again instead of going through close and open.
        /// </summary>
        int curMenuId = -1;
        /// <summary>
        /// Open the menu at the id. If already open, close it.
        /// </summary>
        /// <param name="menuId"></param>
        public void OpenMenu(int menuId)
        {
            // Same id as the current one means toggle instead of reopening. Example: with menu 2
            // current, OpenMenu(2) toggles menu 2, while OpenMenu(0) closes menu 2 and opens menu
            // 0.
            if (menuId == curMenuId && curMenuId != -1)
            {
                menus[curMenuId].Toggle();
                return;
            }

            // The previous menu is closed before the id changes, so switching never leaves two
            // generated menus opened by this method.
            if(curMenuId != -1)
                menus[curMenuId].CloseMenu();

            curMenuId = menuId;
            menus[curMenuId].OpenMenu();
        }


        /// <summary>
        /// Every GridLayoutGroup under this object, including inactive ones, assigned at the end of
        /// GenerateMenu so it also holds grids inside the generated menus.
        /// </summary>
        [SerializeField] GridLayoutGroup[] grids;

        /// <summary>
        /// Builds all eight menus and their panel buttons once. Generation is detected through
        /// generatedButtons alone, so perk buttons do not count toward the guard.
        /// </summary>
        public void GenerateMenu()
        {
            //Already generated? Return.
            if (generatedButtons.Count > 0)
                return;

            // Slot layout the four generators rely on: 0 to 3 are Daddy skins, hats, glasses and
            // perks, 4 to 7 are the Baby ones in the same order.
            menus = new WELVERENMenu[8];

            // Deactivated before cloning, so each Instantiate of reference_menu below produces an
            // inactive menu clone.
            reference_menu.gameObject.SetActive(false);
            GenerateSkinsMenu();
            GenerateHatsMenu();
            GenerateGlassesMenu();
            GeneratePerkMenu();

            // Templates are hidden only after every clone exists; item buttons were activated one
            // by one, and panel buttons took the template's active state at the time they were
            // cloned.
            customization_button.gameObject.SetActive(false);
            panel_button.gameObject.SetActive(false);
            perk_button.gameObject.SetActive(false);
            // Collected last with includeInactive set, so grids inside the freshly cloned inactive
            // menus are found too.
            grids = GetComponentsInChildren<GridLayoutGroup>(true);
        }

        /// <summary>
        /// Sets width and height of every collected grid cell to cellsize, so 64 gives 64 by 64.
        /// The Vector3 converts to the Vector2 cellSize, dropping z. Relies on grids being filled,
        /// which GenerateMenu does.
        /// </summary>
        public void SetGridElementSize(int cellsize)
        {
            for (int i = 0; i < grids.Length; i++)
            {
                grids[i].cellSize = new Vector3(cellsize, cellsize);
            }
        }

        /// <summary>
        /// Every skin, hat and glasses button made by the generators for both characters;
        /// ActivateForPartyMember walks it to refresh each one, and a non-empty list marks the menu
        /// as already generated.
        /// </summary>
        [SerializeField, Header("Debug")]
        List<Customization_Button> generatedButtons = new List<Customization_Button>();
        /// <summary>
        /// Perk buttons are kept apart because their refresh also needs the perk list matching
        /// their character type.
        /// </summary>
        [SerializeField] List<Perk_Button> generatedPerkButtons = new List<Perk_Button>();

        /// <summary>
        /// Given the edited member and reparented under parentMenu each time ActivateForPartyMember
        /// runs.
        /// </summary>
        [SerializeField] WELVERENCursor cursor;

        /// <summary>
        /// Tinted by Recolor with the member's colours; the starting colours are cached in Awake.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Recolor")]
        Image background;
        [SerializeField, Homebrew.Foldout("Recolor")]
        Image border;

        [SerializeField,  Homebrew.Foldout("Setup")]
        VerticalLayoutGroup dadButtons_layout;
        [SerializeField, Homebrew.Foldout("Setup")]
        VerticalLayoutGroup babyButtons_layout;

        [SerializeField, Homebrew.Foldout("Setup")]
        Transform dadMenus;
        [SerializeField, Homebrew.Foldout("Setup")]
        Transform babyMenus;

        [SerializeField, Homebrew.Foldout("Setup")]
        WELVERENMenu parentMenu;

        /// <summary>
        /// Templates cloned by the generators and hidden by GenerateMenu once generation is done.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Prefab References")]
        WELVERENMenu reference_menu;
        [SerializeField, Homebrew.Foldout("Prefab References")]
        Customization_Button customization_button;
        [SerializeField, Homebrew.Foldout("Prefab References")]
        WELVERENButton panel_button;
        [SerializeField, Homebrew.Foldout("Prefab References")]
        Perk_Button perk_button;

        [SerializeField] TMP_InputField playerName_input;

        /// <summary>
        /// Assigned by the generators, so anything set here in the Inspector is replaced on first
        /// generation.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENMenu dadSkins_menu;
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENMenu dadHats_menu;
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENMenu dadGlasses_menu;
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENMenu dadPerks_menu;

        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENButton dadSkin_button;
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENButton dadHat_button;
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENButton dadGlass_button;
        /// <summary>
        /// Two panel buttons show the two Daddy perk slots, daddyPerkOne and daddyPerkTwo, and both
        /// open the same perk menu.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENButton dadPerk_button;
        [SerializeField, Homebrew.Foldout("Generated (Daddy)")]
        WELVERENButton dadPerk2_button;

        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENMenu babySkins_menu;
        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENMenu babyHats_menu;
        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENMenu babyGlasses_menu;
        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENMenu babyPerks_menu;

        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENButton babySkin_button;
        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENButton babyHat_button;
        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENButton babyGlasses_button;
        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENButton babyPerk_button;
        [SerializeField, Homebrew.Foldout("Generated (Baby)")]
        WELVERENButton babyPerk2_button;

        [SerializeField, Homebrew.Foldout("Setup")]
        WELVERENSlider babySkinColor;
        [SerializeField, Homebrew.Foldout("Setup")]
        WELVERENSlider daddySkinColor;


        /// <summary>
        /// Source lists: each generator makes one button per entry, and the save stores skins by
        /// name looked up in these lists and perks by index into the perk lists.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Lists (Daddy)")]
        Skin_List dad_skinList;
        [SerializeField, Homebrew.Foldout("Lists (Daddy)")]
        Skin_List dadHats_list;
        [SerializeField, Homebrew.Foldout("Lists (Daddy)")]
        Skin_List dadGlasses_list;
        [SerializeField, Homebrew.Foldout("Lists (Daddy)")]
        Perk_List dad_perkList;


        [SerializeField, Homebrew.Foldout("Lists (Baby)")]
        Skin_List baby_skinList;
        [SerializeField, Homebrew.Foldout("Lists (Baby)")]
        Skin_List babyHats_list;
        [SerializeField, Homebrew.Foldout("Lists (Baby)")]
        Skin_List babyGlasses_list;
        [SerializeField, Homebrew.Foldout("Lists (Baby)")]
        Perk_List baby_perkList;

        [SerializeField, Homebrew.Foldout("Texts")]
        TextMeshProUGUI skin_description;

        /// <summary>
        /// Filled by GenerateMenu and indexed by curMenuId and the panel button ids.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Buttons -> Menu")]
        WELVERENMenu[] menus;

        [SerializeField]
        WELVERENMenu menu;
        [SerializeField]
        WELVERENMenu skins_menu;


        [SerializeField]
        PlayerDisplay_Image image;

        /// <summary>
        /// Member whose save every handler edits; assigned only in ActivateForPartyMember.
        /// </summary>
        private PartyMember current_editor;

        /// <summary>
        /// For each character: clone a menu under its column, add a panel button that opens it by a
        /// fixed id, register it in menus, then add one activated item button per skin of that
        /// character type.
        /// </summary>
        private void GenerateSkinsMenu()
        {
            //DAD Skins
            dadSkins_menu = Instantiate(reference_menu, dadMenus);
            dadSkin_button = Instantiate(panel_button, dadButtons_layout.transform);
            dadSkin_button.Button.onClick.AddListener(() =>
            {
                // The lambda captures a constant id, so clicking the same panel button again goes
                // through OpenMenu's toggle branch.
                OpenMenu(0);
            });

            menus[0] = dadSkins_menu;

            for (int n = 0; n < dad_skinList.skins.Length; n++)
            {
                var new_button = Instantiate(customization_button, dadSkins_menu.transform);
                // The handlers later branch on button.CharacterType to choose between Daddy and
                // Baby save fields.
                new_button.Setup(dad_skinList.skins[n], CharacterType.Daddy);
                new_button.gameObject.SetActive(true);
                this.generatedButtons.Add(new_button);
            }

            //BABY Skins
            babySkins_menu = Instantiate(reference_menu, babyMenus);
            babySkin_button = Instantiate(panel_button, babyButtons_layout.transform);
            babySkin_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(4);
            });

            menus[4] = babySkins_menu;

            for (int n = 0; n < baby_skinList.skins.Length; n++)
            {
                var new_button = Instantiate(customization_button, babySkins_menu.transform);
                new_button.Setup(baby_skinList.skins[n], CharacterType.Baby);
                new_button.gameObject.SetActive(true);
                this.generatedButtons.Add(new_button);
            }
        }


        /// <summary>
        /// Same pattern as GenerateSkinsMenu for hats, in slots 1 for Daddy and 5 for Baby.
        /// </summary>
        private void GenerateHatsMenu()
        {
            //DAD Hats
            dadHats_menu = Instantiate(reference_menu, dadMenus);
            dadHat_button = Instantiate(panel_button, dadButtons_layout.transform);
            dadHat_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(1);
            });

            menus[1] = dadHats_menu;

            for (int n = 0; n < dadHats_list.skins.Length; n++)
            {
                var new_button = Instantiate(customization_button, dadHats_menu.transform);
                new_button.Setup(dadHats_list.skins[n], CharacterType.Daddy);
                new_button.gameObject.SetActive(true);
                this.generatedButtons.Add(new_button);
            }

            //BABY Hats
            babyHats_menu = Instantiate(reference_menu, babyMenus);
            babyHat_button = Instantiate(panel_button, babyButtons_layout.transform);
            babyHat_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(5);
            });

            menus[5] = babyHats_menu;

            for (int n = 0; n < babyHats_list.skins.Length; n++)
            {
                var new_button = Instantiate(customization_button, babyHats_menu.transform);
                new_button.Setup(babyHats_list.skins[n], CharacterType.Baby);
                new_button.gameObject.SetActive(true);
                this.generatedButtons.Add(new_button);
            }
        }


        /// <summary>
        /// Same pattern for glasses, in slots 2 for Daddy and 6 for Baby.
        /// </summary>
        private void GenerateGlassesMenu()
        {
            //DAD Glasses
            dadGlasses_menu = Instantiate(reference_menu, dadMenus);
            dadGlass_button = Instantiate(panel_button, dadButtons_layout.transform);
            dadGlass_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(2);
            });

            menus[2] = dadGlasses_menu;

            for (int n = 0; n < dadGlasses_list.skins.Length; n++)
            {
                var new_button = Instantiate(customization_button, dadGlasses_menu.transform);
                new_button.Setup(dadGlasses_list.skins[n], CharacterType.Daddy);
                new_button.gameObject.SetActive(true);
                this.generatedButtons.Add(new_button);
            }

            //BABY Glasses
            babyGlasses_menu = Instantiate(reference_menu, babyMenus);
            babyGlasses_button = Instantiate(panel_button, babyButtons_layout.transform);
            babyGlasses_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(6);
            });

            menus[6] = babyGlasses_menu;

            for (int n = 0; n < babyGlasses_list.skins.Length; n++)
            {
                var new_button = Instantiate(customization_button, babyGlasses_menu.transform);
                new_button.Setup(babyGlasses_list.skins[n], CharacterType.Baby);
                new_button.gameObject.SetActive(true);
                this.generatedButtons.Add(new_button);
            }
        }


        /// <summary>
        /// Perk version of the pattern: two panel buttons per character share one menu, slot 3 for
        /// Daddy and 7 for Baby, and the items are Perk_Button clones stored in
        /// generatedPerkButtons.
        /// </summary>
        private void GeneratePerkMenu()
        {
            //buttons
            dadPerks_menu = Instantiate(reference_menu, dadMenus);
            dadPerk_button = Instantiate(panel_button, dadButtons_layout.transform);
            dadPerk_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(3);
            });

            dadPerk2_button = Instantiate(panel_button, dadButtons_layout.transform);
            dadPerk2_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(3);
            });

            menus[3] = dadPerks_menu;

            //Perk menus
            for (int n = 0; n < dad_perkList.perks.Length; n++)
            {
                // Perk buttons are parented to the perk menu and tracked separately from skin
                // buttons.
                var new_button = Instantiate(perk_button, dadPerks_menu.transform);
                new_button.Setup(dad_perkList.perks[n], CharacterType.Daddy);
                new_button.gameObject.SetActive(true);
                this.generatedPerkButtons.Add(new_button);
            }


            //buttons
            babyPerks_menu = Instantiate(reference_menu, babyMenus);
            babyPerk_button = Instantiate(panel_button, babyButtons_layout.transform);
            babyPerk_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(7);
            });

            babyPerk2_button = Instantiate(panel_button, babyButtons_layout.transform);
            babyPerk2_button.Button.onClick.AddListener(() =>
            {
                OpenMenu(7);
            });

            menus[7] = babyPerks_menu;

            //Perk menus
            for (int n = 0; n < baby_perkList.perks.Length; n++)
            {
                var new_button = Instantiate(perk_button, babyPerks_menu.transform);
                new_button.Setup(baby_perkList.perks[n], CharacterType.Baby);
                new_button.gameObject.SetActive(true);
                this.generatedPerkButtons.Add(new_button);
            }
        }


        /// <summary>
        /// Clears the change flag on each enable, so it only reflects edits made since the menu was
        /// last shown.
        /// </summary>
        private void OnEnable()
        {
            changeWasMade = false;
        }

        /// <summary>
        /// An empty name resets the member to its default display name and writes that back into
        /// the field, so the same name reaches SetWELVERENName and the network call below.
        /// </summary>
        public void OnNameChanged(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                current_editor.ResetDisplayName();
                playerName_input.text = current_editor.WELVEREN_Name;
                name = current_editor.WELVEREN_Name;
            }
            current_editor.SetWELVERENName(name);
            NetworkPlayers.SetPartyMemberName(name, current_editor.GameId);

            // Marks that an edit happened, as EquipSkinData and EquipPerk also do.
            changeWasMade = true;
        }

        /// <summary>
        /// Points the whole screen at one member: cursor, name field, generated buttons, panel
        /// icons and tooltips, skin colour sliders, preview image and frame colours. The equip
        /// handlers call it again to redraw everything from the updated save.
        /// </summary>
        public void ActivateForPartyMember(PartyMember partyMember)
        {
            cursor.SetPartyMember(partyMember);

            // Switching the cursor object off and on restarts it right after SetPartyMember,
            // firing its enable callbacks again.
            cursor.gameObject.SetActive(false);
            cursor.gameObject.SetActive(true);

            cursor.transform.SetParent(parentMenu.transform);

            // SetTextWithoutNotify fills the field without raising its change events, so loading a
            // name is not handled as an edit.
            playerName_input.SetTextWithoutNotify(partyMember.WELVEREN_Name);

            // Builds the menus on the first activation only; later calls return at the guard.
            GenerateMenu();

            current_editor = partyMember;


            for (int i = 0; i < generatedButtons.Count; i++)
            {
                generatedButtons[i].SetPlayerViewing(partyMember);
            }
            for (int i = 0; i < generatedPerkButtons.Count; i++)
            {
                // Perk buttons get the list of their own character type: Baby buttons get
                // baby_perkList, every other button gets dad_perkList.
                generatedPerkButtons[i].SetPlayerViewing(generatedPerkButtons[i].CharacterType == CharacterType.Baby ? baby_perkList : dad_perkList, partyMember);
            }

            //Dad stuff


                dadSkin_button.SetIcon(dad_skinList.GetIcon(partyMember.GameSaveData.CustomizationSave.dadSkinName));
                // Each panel button mirrors the member's saved choice: the icon from GetIcon and
                // the tooltip text from the Skin_Data found by the saved name.
                dadSkin_button.TooltipTitle = dad_skinList.GetSkinByName(partyMember.GameSaveData.CustomizationSave.dadSkinName).skinDisplayName;
                dadSkin_button.TooltipDescription = dad_skinList.GetSkinByName(partyMember.GameSaveData.CustomizationSave.dadSkinName).skinDescription;

                dadHat_button.SetIcon(dadHats_list.GetIcon(partyMember.GameSaveData.CustomizationSave.dadHatName));
                dadHat_button.TooltipTitle = dadHats_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.dadHatName).skinDisplayName;
                dadHat_button.TooltipDescription = dadHats_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.dadHatName).skinDescription;

                dadGlass_button.SetIcon(dadGlasses_list.GetIcon(partyMember.GameSaveData.CustomizationSave.dadGlassesName));
                dadGlass_button.TooltipTitle = dadGlasses_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.dadGlassesName).skinDisplayName;
                dadGlass_button.TooltipDescription = dadGlasses_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.dadGlassesName).skinDescription;

                // GetIcon is called even for an empty perk slot of -1; the tooltip lines below run
                // only for a filled slot, so an empty slot keeps whatever tooltip text the button
                // already had.
                dadPerk_button.SetIcon(dad_perkList.GetIcon(partyMember.GameSaveData.CustomizationSave.daddyPerkOne));

                // daddyPerkOne
                if (partyMember.GameSaveData.CustomizationSave.daddyPerkOne != -1)
                {
                    dadPerk_button.TooltipTitle = dad_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.daddyPerkOne).PerkName;
                    dadPerk_button.TooltipDescription = dad_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.daddyPerkOne).PerkDescription;
                }

                dadPerk2_button.SetIcon(dad_perkList.GetIcon(partyMember.GameSaveData.CustomizationSave.daddyPerkTwo));

                // daddyPerkTwo
                if (partyMember.GameSaveData.CustomizationSave.daddyPerkTwo != -1)
                {
                    dadPerk2_button.TooltipTitle = dad_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.daddyPerkTwo).PerkName;
                    dadPerk2_button.TooltipDescription = dad_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.daddyPerkTwo).PerkDescription;
                }

            //Baby stuff
                babySkin_button.SetIcon(baby_skinList.GetIcon(partyMember.GameSaveData.CustomizationSave.babySkinName));
                babySkin_button.TooltipTitle = baby_skinList.GetSkinByName(partyMember.GameSaveData.CustomizationSave.babySkinName).skinDisplayName;
                babySkin_button.TooltipDescription = baby_skinList.GetSkinByName(partyMember.GameSaveData.CustomizationSave.babySkinName).skinDescription;

                babyHat_button.SetIcon(babyHats_list.GetIcon(partyMember.GameSaveData.CustomizationSave.babyHatName));
                babyHat_button.TooltipTitle = babyHats_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.babyHatName).skinDisplayName;
                babyHat_button.TooltipDescription = babyHats_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.babyHatName).skinDescription;

                babyGlasses_button.SetIcon(babyGlasses_list.GetIcon(partyMember.GameSaveData.CustomizationSave.babyGlassesName));
                babyGlasses_button.TooltipTitle = babyGlasses_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.babyGlassesName).skinDisplayName;
                babyGlasses_button.TooltipDescription = babyGlasses_list.GetSkinByName(partyMember.GameSaveData.CustomizationSave.babyGlassesName).skinDescription;

                babyPerk_button.SetIcon(baby_perkList.GetIcon(partyMember.GameSaveData.CustomizationSave.babyPerkOne));

                // babyPerkOne
                if (partyMember.GameSaveData.CustomizationSave.babyPerkOne != -1)
                {
                    babyPerk_button.TooltipTitle = baby_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.babyPerkOne).PerkName;
                    babyPerk_button.TooltipDescription = baby_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.babyPerkOne).PerkDescription;
                }

                babyPerk2_button.SetIcon(baby_perkList.GetIcon(partyMember.GameSaveData.CustomizationSave.babyPerkTwo));

                // babyPerkTwo
                if (partyMember.GameSaveData.CustomizationSave.babyPerkTwo != -1)
                {
                    babyPerk2_button.TooltipTitle = baby_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.babyPerkTwo).PerkName;
                    babyPerk2_button.TooltipDescription = baby_perkList.GetPerk(partyMember.GameSaveData.CustomizationSave.babyPerkTwo).PerkDescription;
                }



            // Sliders take the saved colour values without raising their change events.
            babySkinColor.Slider.SetValueWithoutNotify(partyMember.GameSaveData.CustomizationSave.babySkinColor);
            daddySkinColor.Slider.SetValueWithoutNotify(partyMember.GameSaveData.CustomizationSave.daddySkinColor);

            // Redraws the preview image, then tints the frame from the member's colours.
            image.DisplayPlayer(current_editor);
            Recolor(current_editor.Colors);
        }

        private Color defaultBackgroundColor;
        private Color defaultBorderColor;
        /// <summary>
        /// Caches the Inspector colours before any Recolor overwrites them, so a one-member party
        /// can get them back.
        /// </summary>
        private void Awake()
        {
            defaultBackgroundColor = background.color;
            defaultBorderColor = border.color;
        }
        private void Recolor(PlayerColors_Data color_data)
        {
            // With a party of one the frame returns to its default colours; otherwise it takes the
            // background and border colours from color_data.
            if (PartyManager.PartySize == 1)
            {
                background.color = defaultBackgroundColor;
                border.color = defaultBorderColor;
                return;
            }

            background.color = color_data.BackgroundColor;
            border.color = color_data.BorderColor;
        }

        #region Skin cool stuffs!

        /// <summary>
        /// Shows the skin description, or for a locked skin the text TO UNLOCK: on its own line
        /// followed by the unlock description.
        /// </summary>
        public void HoverButton(Customization_Button button)
        {
            if(button.IsLocked == false)
                skin_description.text = button.SkinData.skinDescription;
            else
                skin_description.text = "TO UNLOCK:\n" + button.SkinData.UnlockDescription;
        }

        /// <summary>
        /// Button whose item was written into the save as a preview and not yet equipped; null when
        /// no preview is pending.
        /// </summary>
        Customization_Button previewed;
        /// <summary>
        /// Item that held the previewed slot before the preview, used by CancelPreview to restore
        /// it.
        /// </summary>
        Skin_Data cached_before_preview;
        /// <summary>
        /// Writes an unlocked item straight into the member's save so the image shows it, after
        /// caching what that slot held. The first list containing the data decides the slot,
        /// checked skins, then hats, then glasses. Example: Daddy wears hat A; previewing hat B
        /// caches A, writes B and redraws; CancelPreview then writes A back, while EquipSkinData
        /// keeps B.
        /// </summary>
        public void PreviewSkinData(Customization_Button button)
        {
            if(button.IsLocked == false)
            {
                this.previewed = button;
                var data = button.SkinData;

                Debug.Log(current_editor.GameSaveData.CustomizationSave.dadHatName);


                if (button.CharacterType == CharacterType.Daddy)
                {
                    if (dad_skinList.Contains(data))
                    {
                        cached_before_preview = dad_skinList.GetSkinByName(current_editor.GameSaveData.CustomizationSave.dadSkinName);
                        current_editor.GameSaveData.CustomizationSave.SetDadSkin(data.skinDisplayName);
                    }
                    else if (dadHats_list.Contains(data))
                    {
                        cached_before_preview = dadHats_list.GetSkinByName(current_editor.GameSaveData.CustomizationSave.dadHatName);

                        Debug.Log(cached_before_preview.skinDisplayName);
                        current_editor.GameSaveData.CustomizationSave.SetDadHat(data.skinDisplayName);
                    }
                    else if (dadGlasses_list.Contains(data))
                    {
                        cached_before_preview = dadGlasses_list.GetSkinByName(current_editor.GameSaveData.CustomizationSave.dadGlassesName);
                        current_editor.GameSaveData.CustomizationSave.SetDadGlasses(data.skinDisplayName);
                    }
                }
                else
                {
                    if (baby_skinList.Contains(data))
                    {
                        cached_before_preview = baby_skinList.GetSkinByName(current_editor.GameSaveData.CustomizationSave.babySkinName);
                        current_editor.GameSaveData.CustomizationSave.SetBabySkin(data.skinDisplayName);
                    }
                    else if (babyHats_list.Contains(data))
                    {
                        cached_before_preview = babyHats_list.GetSkinByName(current_editor.GameSaveData.CustomizationSave.babyHatName);
                        current_editor.GameSaveData.CustomizationSave.SetBabyHat(data.skinDisplayName);
                    }
                    else if (babyGlasses_list.Contains(data))
                    {
                        cached_before_preview = babyGlasses_list.GetSkinByName(current_editor.GameSaveData.CustomizationSave.babyGlassesName);
                        current_editor.GameSaveData.CustomizationSave.SetBabyGlasses(data.skinDisplayName);
                    }
                }

                image.DisplayPlayer(current_editor);
            }
        }
        /// <summary>
        /// Closes the open menu only when curMenuId is a valid index, resets it to -1, reverts any
        /// pending preview, then saves the member's game.
        /// </summary>
        private void OnDisable()
        {
            if(curMenuId >= 0 &&  curMenuId < menus.Length)
                menus[curMenuId].CloseMenu();
            curMenuId = -1;

            //Closing without selecting a new option...?
            CancelPreview(previewed);

            // Saving after the revert keeps a preview that was never equipped out of the stored
            // data.
            current_editor.SaveGame();
        }
        /// <summary>
        /// Restores the cached item into the slot that the given button's data belongs to, redraws,
        /// and clears both preview fields. It returns at once when no preview is pending; OnDisable
        /// passes previewed as the button.
        /// </summary>
        public void CancelPreview(Customization_Button button)
        {
            if (previewed == null)
                return;

            Debug.Log("canceling");

            // Falls back to string.Empty when no previous item was cached.
            string skinName = string.Empty;

            if(cached_before_preview != null)
            {
                skinName = cached_before_preview.skinDisplayName;
                Debug.Log(skinName);
            }

            var data = button.SkinData;
            //Revert back to cached skin
            if (button.CharacterType == CharacterType.Daddy)
            {
                if (dad_skinList.Contains(data))
                {
                    current_editor.GameSaveData.CustomizationSave.SetDadSkin(skinName);
                }
                else if (dadHats_list.Contains(data))
                {
                    current_editor.GameSaveData.CustomizationSave.SetDadHat(skinName);
                }
                else if (dadGlasses_list.Contains(data))
                {
                    current_editor.GameSaveData.CustomizationSave.SetDadGlasses(skinName);
                }
            }
            else
            {
                if (baby_skinList.Contains(data))
                {
                    current_editor.GameSaveData.CustomizationSave.SetBabySkin(skinName);
                }
                else if (babyHats_list.Contains(data))
                {
                    current_editor.GameSaveData.CustomizationSave.SetBabyHat(skinName);
                }
                else if (babyGlasses_list.Contains(data))
                {
                    current_editor.GameSaveData.CustomizationSave.SetBabyGlasses(skinName);
                }
            }
            image.DisplayPlayer(current_editor);
            previewed = null;
            this.cached_before_preview = null;
        }

        /// <summary>
        /// Commits an unlocked item: clearing the preview fields first means OnDisable will not
        /// revert it, then the save is set for the matching slot.
        /// </summary>
        public void EquipSkinData(Customization_Button button)
        {
            if (button.IsLocked == false)
            {
                this.previewed = null;
                this.cached_before_preview = null;
                var data = button.SkinData;

                if (button.CharacterType == CharacterType.Daddy)
                {
                    if (dad_skinList.Contains(data))
                    {
                        current_editor.GameSaveData.CustomizationSave.SetDadSkin(data.skinDisplayName);
                    }else if (dadHats_list.Contains(data))
                    {
                        current_editor.GameSaveData.CustomizationSave.SetDadHat(data.skinDisplayName);
                    }else if (dadGlasses_list.Contains(data))
                    {
                        current_editor.GameSaveData.CustomizationSave.SetDadGlasses(data.skinDisplayName);
                    }
                }
                else
                {
                    if (baby_skinList.Contains(data))
                    {
                        current_editor.GameSaveData.CustomizationSave.SetBabySkin(data.skinDisplayName);
                    }
                    else if (babyHats_list.Contains(data))
                    {
                        current_editor.GameSaveData.CustomizationSave.SetBabyHat(data.skinDisplayName);
                    }
                    else if (babyGlasses_list.Contains(data))
                    {
                        current_editor.GameSaveData.CustomizationSave.SetBabyGlasses(data.skinDisplayName);
                    }
                }

                // Passing curMenuId reaches OpenMenu's toggle branch for the current menu;
                // ActivateForPartyMember then refreshes icons and tooltips from the changed save.
                OpenMenu(curMenuId);
                ActivateForPartyMember(current_editor);

                changeWasMade = true;
            }
        }

        #endregion

        #region Perk cool stuffs!

        /// <summary>
        /// Same text rule as the skin overload, using the perk's description and unlock
        /// description.
        /// </summary>
        public void HoverButton(Perk_Button button)
        {
            if (button.IsLocked == false)
                skin_description.text = button.PerkData.PerkDescription;
            else
                skin_description.text = "TO UNLOCK:\n" + button.PerkData.UnlockDescription;
        }

        /// <summary>
        /// Toggles an unlocked perk across two slots. A perk already in slot one or two empties
        /// that slot; otherwise it fills slot one if empty, else replaces slot two. Example from
        /// slots (2, -1): picking 5 gives (2, 5), then 7 gives (2, 7), then 2 gives (-1, 7), then 4
        /// gives (4, 7).
        /// </summary>
        public void EquipPerk(Perk_Button button)
        {
            if(button.IsLocked == false)
            {
                var data = button.PerkData;

                if(button.CharacterType == CharacterType.Baby)
                {
                    int index = baby_perkList.IndexOf(data);
                    int g = current_editor.GameSaveData.CustomizationSave.babyPerkOne;
                    int h = current_editor.GameSaveData.CustomizationSave.babyPerkTwo;

                    //if selecting the one in one
                    if (index == g)
                    {
                        current_editor.GameSaveData.CustomizationSave.SetBabyPerkOne(-1);
                    }else if(index == h)
                    {
                        current_editor.GameSaveData.CustomizationSave.babyPerkTwo = -1;
                    }else if (g == -1)
                    {
                        current_editor.GameSaveData.CustomizationSave.SetBabyPerkOne(index);
                    }
                    else
                    {
                        current_editor.GameSaveData.CustomizationSave.babyPerkTwo = index;
                    }

                }
                else
                {
                    // Daddy branch mirrors the Baby one, with i and j holding daddyPerkOne and
                    // daddyPerkTwo.
                    int index = dad_perkList.IndexOf(data);
                    int i = current_editor.GameSaveData.CustomizationSave.daddyPerkOne;
                    int j = current_editor.GameSaveData.CustomizationSave.daddyPerkTwo;

                    //if selecting the one in one
                    if (index == i)
                    {
                        current_editor.GameSaveData.CustomizationSave.SetDaddyPerkOne(-1);
                    }
                    else if (index == j)
                    {
                        current_editor.GameSaveData.CustomizationSave.daddyPerkTwo = -1;
                    }
                    else if (i == -1)
                    {
                        current_editor.GameSaveData.CustomizationSave.SetDaddyPerkOne(index);
                    }
                    else
                    {
                        current_editor.GameSaveData.CustomizationSave.daddyPerkTwo = index;
                    }
                }

                // Same refresh as EquipSkinData: toggle the current menu, then redraw panel icons
                // and tooltips from the updated slots.
                OpenMenu(curMenuId);
                ActivateForPartyMember(current_editor);

                changeWasMade = true;
            }
        }

        #endregion
        /// <summary>
        /// Stores the slider value in the save and redraws only the preview image; panel buttons
        /// are left as they are.
        /// </summary>
        public void SetDaddySkinColor(float t)
        {
            current_editor.GameSaveData.CustomizationSave.SetDaddySkinColor(t);
            image.DisplayPlayer(current_editor);
        }
        public void SetBabySkinColor(float t)
        {
            current_editor.GameSaveData.CustomizationSave.SetBabySkinColor(t);
            image.DisplayPlayer(current_editor);
        }
        [SerializeField] PerkDisplay perkDisplay;

        /// <summary>
        /// Set by name and equip changes and cleared in OnEnable.
        /// </summary>
        private bool changeWasMade;
    }
}
