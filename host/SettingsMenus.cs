// The customization and settings menus as the MainUI scene holds them: each control wired to its menu's public method, as the inspector wires it.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVEREN;
using static Host.Scenes;

namespace Host
{
    /// <summary>
    /// Builds the customization menu and the audio, graphics, gameplay, keyboard and gamepad
    /// settings menus in code under one canvas transform, with callbacks attached as persistent
    /// listeners. Each GameObject, component and child is created here, and menu fields are filled
    /// by name through Set. Build runs the six builders in a fixed order on the same root. Audio,
    /// Graphics and Gameplay go through Common for their open, Back, Save and Restore Defaults
    /// buttons and unsaved-changes mark, and the two control menus reach Common through Controls.
    /// Every slider, toggle and picker comes from the shared public Slider, Toggle and Picker
    /// factories. Customization also builds a reference Customization_Menu with item and perk
    /// buttons, skin lists and a preview rig whose ModelSwappers hold the same list objects as the
    /// menu.
    /// </summary>
    public static class SettingsMenus
    {
        /// <summary>Builds the menus under the parent (the MainUI canvas), closed, each with the button that opens it.</summary>
        public static void Build(GameObject parent)
        {
            // Every builder receives the same root, and each open button is created under it
            // rather than inside the menu it opens.
            Transform root = parent.transform;
            // Customization skips Common, so it gets only an open button and a Back button, with
            // no Save, Restore Defaults or unsaved-changes mark.
            Customization(root);
            Audio(root);
            Graphics(root);
            Gameplay(root);
            Keyboard(root);
            // Gamepad returns its menu, but the value is discarded here.
            Gamepad(root);
        }

        /// <summary>The customization panel: its configurer clones the reference menu for each local player.</summary>
        static void Customization(Transform root)
        {
            // The panel is a plain WELVERENMenu; the CustomizationConfigurer is added to the same
            // object, and its column and rows are children of the panel.
            var panel = MainUI.Menu<WELVERENMenu>(root, "Customization");
            MainUI.Button(root, "CustomizeButton", panel.OpenMenu);
            MainUI.Button(panel.transform, "Back", panel.CloseMenu);
            var configurer = panel.gameObject.AddComponent<CustomizationConfigurer>();
            var column = Child<VerticalLayoutGroup>(panel.gameObject, "Column");
            var row = Child<HorizontalLayoutGroup>(column.gameObject, "Row");
            // Set takes field names as strings, so the compiler does not check them against the
            // target class.
            Set(configurer, "column", column);
            Set(configurer, "row", row);
            Set(configurer, "row1", Child<HorizontalLayoutGroup>(column.gameObject, "Row1"));

            // The reference menu is deactivated before any component is added, so Unity holds back
            // Awake and OnEnable of the components added below until the object is activated,
            // instead of running them against unfilled fields.
            var go = new GameObject("Customization_Menu");
            go.SetActive(false);
            // It sits inside the same row the configurer receives, and SetParent with false keeps
            // its local position and scale as they were.
            go.transform.SetParent(row.transform, false);
            var menu = go.AddComponent<Customization_Menu>();
            Set(configurer, "reference", menu);
            Set(menu, "parentMenu", panel);
            Set(menu, "background", Child<Image>(go, "Background"));
            Set(menu, "border", Child<Image>(go, "Border"));
            Set(menu, "dadButtons_layout", Child<VerticalLayoutGroup>(go, "DaddyButtons"));
            Set(menu, "babyButtons_layout", Child<VerticalLayoutGroup>(go, "BabyButtons"));
            Set(menu, "dadMenus", Child<RectTransform>(go, "DaddyMenus"));
            Set(menu, "babyMenus", Child<RectTransform>(go, "BabyMenus"));
            // ReferenceMenu is a separate WELVERENMenu nested inside the reference, distinct from
            // the outer panel that is set as parentMenu.
            Set(menu, "reference_menu", MainUI.Menu<WELVERENMenu>(go.transform, "ReferenceMenu"));
            Set(menu, "panel_button", MainUI.Button(go.transform, "PanelButton"));
            Set(menu, "skin_description", Child<TextMeshProUGUI>(go, "Description"));

            // Customization_Button and WELVERENButton share one object under a plain Button child;
            // the three events route to the extension methods below, which find the menu at call
            // time.
            var item = Child<Button>(go, "ItemButton").gameObject.AddComponent<Customization_Button>();
            item.WELVERENButton = item.gameObject.AddComponent<WELVERENButton>();
            item.WELVERENButton.onPartyMemberClicked.AddPersistentListener(item.Equip);
            item.WELVERENButton.onSelected.AddPersistentListener(item.Hover);
            item.WELVERENButton.onDeselected.AddPersistentListener(item.CancelPreview);
            Marks(item, item.gameObject);
            Set(menu, "customization_button", item);
            // The perk button mirrors the item button but has no onDeselected listener, so leaving
            // a perk triggers no CancelPreview.
            var perk = Child<Button>(go, "PerkButton").gameObject.AddComponent<Perk_Button>();
            perk.WELVERENButton = perk.gameObject.AddComponent<WELVERENButton>();
            perk.WELVERENButton.onPartyMemberClicked.AddPersistentListener(perk.Equip);
            perk.WELVERENButton.onSelected.AddPersistentListener(perk.Hover);
            Marks(perk, perk.gameObject);
            Set(menu, "perk_button", perk);

            // Name edits reach the menu on onEndEdit, when editing finishes, not on each
            // keystroke.
            var name = Child<TMP_InputField>(go, "PlayerName");
            name.onEndEdit.AddPersistentListener(menu.OnNameChanged);
            Set(menu, "playerName_input", name);
            // Both skin-color sliders run from 0 to 1, unlike the 0 to 100 settings sliders.
            Set(menu, "babySkinColor", Slider(go.transform, "BabySkinColor", 0, 1, menu.SetBabySkinColor));
            Set(menu, "daddySkinColor", Slider(go.transform, "DaddySkinColor", 0, 1, menu.SetDaddySkinColor));

            // Each variable is handed both to the menu and to the matching preview swapper below,
            // so menu and preview hold the same list objects. Perks are fetched only for the menu.
            Skin_List dadSkins = Data.DaddySkins(), dadHats = Data.Hats(), dadGlasses = Data.Glasses();
            Skin_List babySkins = Data.BabySkins(), babyHats = Data.Hats(), babyGlasses = Data.Glasses();
            Set(menu, "dad_skinList", dadSkins);
            Set(menu, "dadHats_list", dadHats);
            Set(menu, "dadGlasses_list", dadGlasses);
            Set(menu, "dad_perkList", Data.DaddyPerks());
            Set(menu, "baby_skinList", babySkins);
            Set(menu, "babyHats_list", babyHats);
            Set(menu, "babyGlasses_list", babyGlasses);
            Set(menu, "baby_perkList", Data.BabyPerks());

            // The preview: a render of both characters in the chosen looks.
            var image = Child<PlayerDisplay_Image>(go, "Preview");
            // The RawImage is added to the Preview child and stored on the PlayerDisplay_Image,
            // and specificDisplay then ties that image to the rig built here.
            Set(image, "image", image.gameObject.AddComponent<RawImage>());
            // The rig is a child of the reference menu, so any Instantiate of the menu object
            // copies the rig with it; camera and light are children of the rig.
            var display = new GameObject("PlayerDisplay").AddComponent<PlayerDisplay>();
            display.transform.SetParent(go.transform, false);
            Set(display, "cam", Child<Camera>(display.gameObject, "Camera"));
            Set(display, "displayLight", Child<Light>(display.gameObject, "Light"));
            // The bool sets isBaby and names the child, so the baby swapper gets the baby lists
            // and the daddy swapper the dad lists.
            Set(display, "babySwapper", Swapper(display.gameObject, true, babySkins, babyHats, babyGlasses));
            Set(display, "daddySwapper", Swapper(display.gameObject, false, dadSkins, dadHats, dadGlasses));
            Set(image, "specificDisplay", display);
            Set(menu, "image", image);

            var cursor = Child<WELVERENCursor>(go, "Cursor");
            // circleCursor is a bare child, parented with false so it keeps zero local offsets
            // under the cursor.
            cursor.circleCursor = new GameObject("Circle");
            cursor.circleCursor.transform.SetParent(cursor.transform, false);
            Set(cursor, "playerId_text", Child<TextMeshProUGUI>(cursor.gameObject, "PlayerId"));
            Set(menu, "cursor", cursor);
        }

        /// <summary>The locked overlay, equipped mark and icons of an item or perk button.</summary>
        static void Marks(Component button, GameObject go)
        {
            // Item and perk buttons get the same icon, locked icon, locked overlay and equipped
            // mark.
            Set(button, "icon", Child<Image>(go, "Icon"));
            Set(button, "iconLocked", Child<Image>(go, "IconLocked"));
            // The overlay is stored first and then read back through Get to parent it, so the
            // field and the child under the button are one object; the equipped mark below follows
            // the same pattern.
            Set(button, "lockedStuff", new GameObject("Locked"));
            ((GameObject)Get(button, "lockedStuff")).transform.SetParent(go.transform, false);
            Set(button, "equipped", new GameObject("Equipped"));
            ((GameObject)Get(button, "equipped")).transform.SetParent(go.transform, false);
        }

        /// <summary>An item button's persistent call: its menu equips it (the clone's own button, as Unity remaps the argument).</summary>
        static void Equip(this Customization_Button button, PartyMember clicker) => button.GetComponentInParent<Customization_Menu>().EquipSkinData(button);

        /// <summary>
        /// As with the item Equip, the menu is found by walking up from the button at call time, so
        /// each copy of a button reaches the Customization_Menu above it, not the reference.
        /// </summary>
        static void Equip(this Perk_Button button, PartyMember clicker) => button.GetComponentInParent<Customization_Menu>().EquipPerk(button);

        /// <summary>Hovering an item shows its description (or unlock hint) and previews it; leaving it cancels the preview.</summary>
        static void Hover(this Customization_Button button, PartyMember hoverer)
        {
            // The description is shown before the preview is applied, and both use the one menu
            // found from the button.
            var menu = button.GetComponentInParent<Customization_Menu>();
            menu.HoverButton(button);
            menu.PreviewSkinData(button);
        }

        /// <summary>
        /// Wired to onDeselected, this undoes the preview that Hover applied.
        /// </summary>
        static void CancelPreview(this Customization_Button button, PartyMember hoverer) => button.GetComponentInParent<Customization_Menu>().CancelPreview(button);

        /// <summary>
        /// A perk hover only shows its description; no preview is applied.
        /// </summary>
        static void Hover(this Perk_Button button, PartyMember hoverer) => button.GetComponentInParent<Customization_Menu>().HoverButton(button);

        /// <summary>
        /// Shared by the customization preview and SocialMenus.Display, so it is internal; it
        /// builds one character under the given rig.
        /// </summary>
        internal static ModelSwapper Swapper(GameObject display, bool baby, Skin_List skins, Skin_List hats, Skin_List glasses)
        {
            var go = new GameObject(baby ? "Baby" : "Daddy");
            go.transform.SetParent(display.transform, false);
            go.AddComponent<Animator>();
            // The IKController is added disabled, so Unity calls none of its Update-family methods
            // on the preview character.
            go.AddComponent<IKController>().enabled = false;
            var swapper = go.AddComponent<ModelSwapper>();
            swapper.isBaby = baby;
            swapper.skinList = skins;
            swapper.hatList = hats;
            swapper.glassesList = glasses;
            // Each swapper gets its own new Skin_Color created at runtime with a new Gradient, not
            // one shared asset.
            swapper.skinColorData = ScriptableObject.CreateInstance<Skin_Color>();
            swapper.skinColorData.skinColorGradient = new Gradient();
            return swapper;
        }

        static void Audio(Transform root)
        {
            // The three volume sliders span 0 to 100; classic music is a toggle.
            var menu = MainUI.Menu<Audio_Menu>(root, "Audio");
            Common(root, menu, menu.Save, menu.RestoreDefaults);
            Set(menu, "master_slider", Slider(menu.transform, "Master", 0, 100, menu.SetMasterVolume));
            Set(menu, "music_slider", Slider(menu.transform, "Music", 0, 100, menu.SetMusicVolume));
            Set(menu, "sfx_slider", Slider(menu.transform, "SFX", 0, 100, menu.SetSFXVolume));
            Set(menu, "classicMusic_toggle", Toggle(menu.transform, "ClassicMusic", menu.SetClassicMusic));
        }

        static void Graphics(Transform root)
        {
            var menu = MainUI.Menu<Graphics_Menu>(root, "Graphics");
            Common(root, menu, menu.Save, menu.RestoreDefaults);
            // Resolution passes no options, so AddRange adds nothing and its list keeps what the
            // component already holds. The other pickers list their choices in the order given,
            // first at index 0.
            Set(menu, "resolution_selection", Picker<ResolutionSelection, string>(menu.transform, "Resolution", menu.SetResolution));
            // Only two screen modes are offered, exclusive full screen first.
            Set(menu, "screen_mode_selection", Picker<ScreenModeSelection, FullScreenMode>(menu.transform, "ScreenMode", menu.SetScreenMode, FullScreenMode.ExclusiveFullScreen, FullScreenMode.FullScreenWindow));
            Set(menu, "texture_quality_selection", Picker<TextureQualitySelect, int>(menu.transform, "TextureQuality", menu.SetTextureQuality, 0, 1, 2, 3));
            // Five shadow levels, from VeryHigh at index 0 down to Off at index 4.
            Set(menu, "shadow_selection", Picker<ShadowSelect, ShadowSelect.WELVERENShadow>(menu.transform, "Shadows", menu.SetShadows,
                ShadowSelect.WELVERENShadow.VeryHigh, ShadowSelect.WELVERENShadow.High, ShadowSelect.WELVERENShadow.Medium, ShadowSelect.WELVERENShadow.Low, ShadowSelect.WELVERENShadow.Off));
            Set(menu, "physics_selection", Picker<PhysicsFramerate, int>(menu.transform, "PhysicsRate", menu.SetPhysicsFrameRate, 0, 1, 2, 3));
            // Resolution scale spans 50 to 200 and FOV 45 to 110; the slider is not limited to
            // whole numbers, so a FOV handle at its midpoint passes 77.5 to SetFOV.
            Set(menu, "resolution_scale", Slider(menu.transform, "ResolutionScale", 50, 200, menu.SetResolutionScale));
            Set(menu, "fov_scale", Slider(menu.transform, "FOV", 45, 110, menu.SetFOV));
            Set(menu, "splitscreenborder_scale", Slider(menu.transform, "SplitscreenBorder", 0, 10, menu.SetSplitscreenBorder));
            Set(menu, "grassdensity_scale", Slider(menu.transform, "GrassDensity", 0, 100, menu.SetGrassDensity));
            // Each toggle reports its new state to the setter of the same name.
            Set(menu, "aa_toggle", Toggle(menu.transform, "AntiAliasing", menu.SetAntiAliasing));
            Set(menu, "vsync_toggle", Toggle(menu.transform, "VSync", menu.SetVSync));
            Set(menu, "bloom_toggle", Toggle(menu.transform, "Bloom", menu.SetBloom));
            Set(menu, "sickness_toggle", Toggle(menu.transform, "Chromatic", menu.SetSickness));
            Set(menu, "vignette_toggle", Toggle(menu.transform, "Vignette", menu.SetVignette));
            Set(menu, "motionblur_toggle", Toggle(menu.transform, "MotionBlur", menu.SetMotionBlur));
            Set(menu, "lights_toggle", Toggle(menu.transform, "Lights", menu.SetLights));
            Set(menu, "reflections_toggle", Toggle(menu.transform, "Reflections", menu.SetReflections));
            Set(menu, "splitvertical_toggle", Toggle(menu.transform, "SplitVertical", menu.SetSplitVertical));
            Set(menu, "ambientOcclusion_toggle", Toggle(menu.transform, "AmbientOcclusion", menu.SetAmbientOcclusion));
        }

        static void Gameplay(Transform root)
        {
            var menu = MainUI.Menu<GameplaySettings_Menu>(root, "Gameplay");
            Common(root, menu, menu.Save, menu.RestoreDefaults);
            // PingWarning spans 0 to 1000, the widest range in these menus; HUD scale spans 0 to
            // 100.
            Set(menu, "uiScaling_slider", Slider(menu.transform, "HUDScale", 0, 100, menu.SetUIScaling));
            Set(menu, "pingWarning_slider", Slider(menu.transform, "PingWarning", 0, 1000, menu.SetPingWarningLimit));
            Set(menu, "onScreenControls", Toggle(menu.transform, "OnScreenControls", menu.SetOnScreenControls));
            Set(menu, "tips", Toggle(menu.transform, "Tips", menu.SetShowTips));
            Set(menu, "chat", Toggle(menu.transform, "Chat", menu.SetChat));
            Set(menu, "crossPlatform", Toggle(menu.transform, "CrossPlay", menu.SetCrossplatform));
            Set(menu, "statNumbers", Toggle(menu.transform, "StatNumbers", menu.SetStatNumbers));
        }

        /// <summary>The keyboard and mouse controls: one row per rebindable action.</summary>
        static void Keyboard(Transform root)
        {
            var menu = MainUI.Menu<KeyboardControls_Menu>(root, "KeyboardControls");
            // Controls adds Common plus the listening prompt, the sensitivity slider and the
            // invert toggle.
            Controls(root, menu, menu.Save, menu.RestoreDefaults, menu.SetAimSensitivity, menu.SetInvertY);
            // Move Forward and Move Backward share the Move Vertical axis, split by sign: forward
            // takes the positive range and pole, backward the negative. Every other row keeps the
            // empty axis and positive defaults.
            Set(menu, "controls", new[]
            {
                Control(menu.transform, "Move Forward", "Move Vertical", AxisRange(true), Pole(true)),
                Control(menu.transform, "Move Backward", "Move Vertical", AxisRange(false), Pole(false)),
                Control(menu.transform, "Run"), Control(menu.transform, "Jump"), Control(menu.transform, "Crouch"),
                Control(menu.transform, "Interact"), Control(menu.transform, "Dance"), Control(menu.transform, "CameraToggle"),
            });
        }

        /// <summary>The gamepad controls of one member (also the pause menu's third panel).</summary>
        public static GamepadControls_Menu Gamepad(Transform root)
        {
            // Unlike the keyboard menu, the gamepad menu has no movement rows, only five button
            // actions.
            var menu = MainUI.Menu<GamepadControls_Menu>(root, "GamepadControls");
            Controls(root, menu, menu.Save, menu.RestoreDefaults, menu.SetAimSensitivity, menu.SetInvertY);
            Set(menu, "controls", new[]
            {
                Control(menu.transform, "Run"), Control(menu.transform, "Jump"), Control(menu.transform, "Crouch"),
                Control(menu.transform, "Interact"), Control(menu.transform, "Dance"),
            });
            // The controller layout is its own WELVERENMenu inside the gamepad menu, with a
            // GamepadVisualize_Menu on the same object, so both fields refer to one object.
            var display = MainUI.Menu<WELVERENMenu>(menu.transform, "ControllerLayout");
            Set(menu, "display_wydmenu", display);
            Set(menu, "display_menu", display.gameObject.AddComponent<GamepadVisualize_Menu>());
            // The no-controller popup starts inactive and holds the text the menu fills.
            var none = new GameObject("NoController");
            none.SetActive(false);
            none.transform.SetParent(menu.transform, false);
            Set(menu, "noControllerPopup", none);
            Set(menu, "noController_tmp", Child<TextMeshProUGUI>(none, "Text"));
            return menu;
        }

        /// <summary>
        /// true maps to Positive and false to Negative; Pole below maps the same way.
        /// </summary>
        static Rewired.AxisRange AxisRange(bool positive) => positive ? Rewired.AxisRange.Positive : Rewired.AxisRange.Negative;

        static Rewired.Pole Pole(bool positive) => positive ? Rewired.Pole.Positive : Rewired.Pole.Negative;

        /// <summary>What every settings menu has: its button, Back, Save, Restore Defaults and the unsaved-changes mark.</summary>
        static void Common(Transform root, WELVERENMenu menu, UnityAction save, UnityAction restore)
        {
            // The open button's name is the menu object's name plus Button, so a menu object named
            // Audio gives AudioButton.
            MainUI.Button(root, menu.name + "Button", menu.OpenMenu);
            MainUI.Button(menu.transform, "Back", menu.CloseMenu);
            MainUI.Button(menu.transform, "Save", save);
            MainUI.Button(menu.transform, "RestoreDefaults", restore);
            // The unsaved-changes mark is stored, then read back through Get to parent it under
            // the menu.
            Set(menu, "save_changes", new GameObject("SaveChanges"));
            ((GameObject)Get(menu, "save_changes")).transform.SetParent(menu.transform, false);
        }

        static void Controls(Transform root, Controls_Menu menu, UnityAction save, UnityAction restore, UnityAction<float> sensitivity, UnityAction<bool> invert)
        {
            Common(root, menu, save, restore);
            // An empty array: no menus are listed for disabling while a key is being listened for.
            Set(menu, "disableInputWhileListening", new WELVERENMenu[0]);
            // Unlike the no-controller popup, the listening prompt is left active when created.
            var listening = new GameObject("Listening");
            listening.transform.SetParent(menu.transform, false);
            Set(menu, "listeningPrompt", listening);
            // Sensitivity spans 0.1 to 10, so it cannot be set to zero.
            Set(menu, "aim_sensitivity", Slider(menu.transform, "AimSensitivity", 0.1f, 10, sensitivity));
            Set(menu, "invert_y", Toggle(menu.transform, "InvertY", invert));
        }

        /// <summary>A rebindable row: a button showing the action's current key; the menu wires its click at setup.</summary>
        static WELVERENCustomControl Control(Transform parent, string action, string axis = "", Rewired.AxisRange range = Rewired.AxisRange.Positive, Rewired.Pole pole = Rewired.Pole.Positive)
        {
            // One GameObject named after the action holds both the Button and the
            // WELVERENCustomControl, and the action string doubles as ActionDescriptiveName.
            var go = new GameObject(action);
            go.transform.SetParent(parent, false);
            var button = go.AddComponent<Button>();
            var control = go.AddComponent<WELVERENCustomControl>();
            Set(control, "button", button);
            control.ActionDescriptiveName = action;
            control.AxisName = axis;
            control.AxisRange = range;
            control.pole = pole;
            Set(control, "title_text", Child<TextMeshProUGUI>(go, "Title"));
            Set(control, "elementIdentifier_text", Child<TextMeshProUGUI>(go, "Key"));
            return control;
        }

        public static WELVERENSlider Slider(Transform parent, string name, float min, float max, UnityAction<float> onChange)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var slider = go.AddComponent<Slider>();
            // Max is set before min: from Unity's default range of 0 to 1, setting a minimum such
            // as 50 first would put min above max until max was set.
            slider.maxValue = max;
            slider.minValue = min;
            slider.onValueChanged.AddPersistentListener(onChange);
            slider.handleRect = Child<RectTransform>(go, "Handle");
            // A Button sits beside the Slider on the same object, and the WELVERENSlider reaches
            // the Slider through p_slider.
            go.AddComponent<Button>();
            var w = go.AddComponent<WELVERENSlider>();
            Set(w, "p_slider", slider);
            return w;
        }

        public static WELVERENToggle Toggle(Transform parent, string name, UnityAction<bool> onChange)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // The Button is added first so GetComponent below finds it.
            go.AddComponent<Button>();
            var toggle = go.AddComponent<WELVERENToggle>();
            Set(toggle, "button", go.GetComponent<Button>());
            Set(toggle, "toggle_anim", go.AddComponent<Animator>());
            Set(toggle, "onOffText", Child<TextMeshProUGUI>(go, "OnOff"));
            // The listener is attached only after the button, animator and text are in place.
            toggle.onToggleChanged.AddPersistentListener(onChange);
            return toggle;
        }

        /// <summary>An arrow picker with its options, its label and its Previous/Next buttons.</summary>
        public static S Picker<S, T>(Transform parent, string name, UnityAction<T> onSelect, params T[] options) where S : ArrowSelection<T>
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // AddComponent<S> builds any ArrowSelection<T> subclass. Options are appended in
            // argument order, so the first value passed is option 0.
            var picker = go.AddComponent<S>();
            picker.options.AddRange(options);
            picker.selected_item_text = Child<TextMeshProUGUI>(go, "Selected");
            picker.OnOptionSelected.AddPersistentListener(onSelect);
            // Previous and Next are child buttons that call the picker's own stepping methods.
            MainUI.Button(go.transform, "Previous", picker.PreviousOption);
            MainUI.Button(go.transform, "Next", picker.NextOption);
            return picker;
        }
    }
}
