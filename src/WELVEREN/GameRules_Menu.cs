/*
 * Binds the game-rules menu controls to the shared GamemodeSettings singleton in both directions.
 * On enable, and again whenever GamemodeSettings raises OnNetworkSettingsRecieved, it first shows
 * or hides each control from the reference data's MenuSettingsAllowed flags. It then writes the
 * active option values into the controls through silent setters and SetValueWithoutNotify, so
 * loading values does not raise the controls' change callbacks. The public Set methods are the
 * reverse path: each forwards one control's new value to GamemodeSettings, truncating float slider
 * values to int. Update re-evaluates the points-to-win and respawn-time slider visibility every
 * frame.
 */
using Homebrew;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class GameRules_Menu : MonoBehaviour
    {
        [SerializeField]
        private WELVERENMenu menu;

        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private Gamemode_ArrowSelection gamemode_selection;
        [FoldoutAttribute("Sliders")]
        [SerializeField]
        private WELVERENSlider timelimit_slider;
        [FoldoutAttribute("Sliders")]
        [SerializeField]
        private WELVERENSlider pointsToWin_slider;
        [FoldoutAttribute("Sliders")]
        [SerializeField]
        private WELVERENSlider respawnTime_slider;
        [FoldoutAttribute("Sliders")]
        [SerializeField]
        private WELVERENSlider babyHealth_slider;
        [FoldoutAttribute("Sliders")]
        [SerializeField]
        private WELVERENSlider daddyHealth_slider;
        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private Perk_ArrowSelection perk_selection;
        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private Perk_ArrowSelection skin_buffs_selection;
        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private CameraMode_ArrowSelection cameraMode_selection;
        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private WELVERENToggle freeForAll_toggle;
        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private WELVERENToggle xPointsWins_toggle;
        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private WELVERENToggle allowBabyRespawns_toggle;
        [FoldoutAttribute("Game Rule Options")]
        [SerializeField]
        private WELVERENToggle allowDaddyRespawns_toggle;

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so menu defaults
        /// to the WELVERENMenu on the same GameObject; at runtime the serialized reference is used
        /// as assigned.
        /// </summary>
        private void Reset()
        {
            menu = GetComponent<WELVERENMenu>();
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keep the pair balanced, so only an
            // enabled menu is refreshed by network updates.
            GamemodeSettings.OnNetworkSettingsRecieved += InitializeFromGamemodeSettings;
            // Loads immediately because settings may have changed while the menu was disabled and
            // not listening.
            InitializeFromGamemodeSettings();
        }

        private void OnDisable()
        {
            GamemodeSettings.OnNetworkSettingsRecieved -= InitializeFromGamemodeSettings;
        }

        private void Update()
        {
            // Points to win is shown when either respawn toggle is on with its edit allowed, or
            // when the active options use XPartyPointsWins. Example: baby respawn edit allowed and
            // its toggle on gives visible even if XPartyPointsWins is false. Because this runs
            // every frame it overrides the AllowPointsToWinEdit visibility set in
            // ActivateMenuChoices, and it reads the toggles' live IsOn rather than the stored
            // options.
            pointsToWin_slider.gameObject.SetActive
                (
                    (GamemodeSettings.instance.ReferenceData.gamemodeSettings.MenuSettingsAllowed.AllowBabyRespawnEdit && allowBabyRespawns_toggle.IsOn) ||
                    (GamemodeSettings.instance.ReferenceData.gamemodeSettings.MenuSettingsAllowed.AllowDaddyRespawnEdit && allowDaddyRespawns_toggle.IsOn) ||
                    GamemodeSettings.instance.ActiveSettings.Options.XPartyPointsWins
               );

            // Same respawn conditions as above but without the XPartyPointsWins case; it likewise
            // replaces the AllowRespawnTimeEdit visibility from ActivateMenuChoices every frame.
            respawnTime_slider.gameObject.SetActive
                (
                    (GamemodeSettings.instance.ReferenceData.gamemodeSettings.MenuSettingsAllowed.AllowBabyRespawnEdit && allowBabyRespawns_toggle.IsOn) ||
                    (GamemodeSettings.instance.ReferenceData.gamemodeSettings.MenuSettingsAllowed.AllowDaddyRespawnEdit && allowDaddyRespawns_toggle.IsOn)
                );
        }


        /// <summary>
        /// Shared refresh for OnEnable, the network event and SetGamemode. Order matters:
        /// ActivateMenuChoices sets the points slider's min and max before LoadActiveSettings
        /// writes its value, and Unity's Slider clamps to the current range, so with a new range of
        /// 1 to 10 a stored 25 shows as 10.
        /// </summary>
        private void InitializeFromGamemodeSettings()
        {
            // Without a singleton this logs an error and leaves every control as it was instead of
            // throwing on the dereferences below.
            if (GamemodeSettings.instance == null)
            {
                Debug.LogError("You must have an item spawner instance for this menu to work");
                return;
            }

            ActivateMenuChoices();
            LoadActiveSettings();
        }

        private void ActivateMenuChoices()
        {
            // Visibility flags, slider range, step and title all come from ReferenceData's
            // MenuSettingsAllowed, not from the active options.
            var data = GamemodeSettings.instance.ReferenceData;

            freeForAll_toggle.Button.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowFreeForAllEdit);
            xPointsWins_toggle.Button.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowXPointsWinsEdit);
            // Hides the slider's parent rather than the slider, so whatever sits under that parent
            // disappears with it.
            timelimit_slider.transform.parent.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowTimeLimitEdit);
            allowBabyRespawns_toggle.Button.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowBabyRespawnEdit);
            allowDaddyRespawns_toggle.Button.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowDaddyRespawnEdit);
            pointsToWin_slider.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowPointsToWinEdit);
            // Range and controller step come from the reference data, so switching game mode can
            // change both.
            pointsToWin_slider.Slider.minValue = data.gamemodeSettings.MenuSettingsAllowed.MinPoints;
            pointsToWin_slider.Slider.maxValue = data.gamemodeSettings.MenuSettingsAllowed.MaxPoints;
            pointsToWin_slider.ControllerIncrementRate = data.gamemodeSettings.MenuSettingsAllowed.pointsToWinIncrementAmount;
            pointsToWin_slider.SetTitle(data.gamemodeSettings.MenuSettingsAllowed.PointsToWin_title);
            respawnTime_slider.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowRespawnTimeEdit);
            perk_selection.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowPerkSettingsEdit);
            skin_buffs_selection.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowSkinBuffsEdit);
            cameraMode_selection.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowCameraSettingsEdit);
            babyHealth_slider.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowBabyHealthEdit);
            daddyHealth_slider.gameObject.SetActive(data.gamemodeSettings.MenuSettingsAllowed.AllowDaddyHealthEdit);
        }

        private void LoadActiveSettings()
        {
            // The game mode selector is set from the reference data object itself; every other
            // control reads ActiveSettings.
            gamemode_selection.SetSelectionSilent(GamemodeSettings.instance.ReferenceData);

            var active_settings = GamemodeSettings.instance.ActiveSettings;
            freeForAll_toggle.SetToggleSilent(active_settings.Options.IsFreeForAll);
            xPointsWins_toggle.SetToggleSilent(active_settings.Options.XPartyPointsWins);
            timelimit_slider.Slider.SetValueWithoutNotify(active_settings.Options.TimeLimit);
            allowBabyRespawns_toggle.SetToggleSilent(active_settings.Options.AllowBabyRespawns);
            allowDaddyRespawns_toggle.SetToggleSilent(active_settings.Options.AllowDaddyRespawns);
            pointsToWin_slider.Slider.SetValueWithoutNotify(active_settings.Options.pointsToWin);
            respawnTime_slider.Slider.SetValueWithoutNotify(active_settings.Options.respawnTime);
            perk_selection.SetSelectionSilent(active_settings.Options.perks);
            skin_buffs_selection.SetSelectionSilent(active_settings.Options.skinBuffs);
            cameraMode_selection.SetSelectionSilent(active_settings.Options.camera);
            // Health values live in BonusGameOptions rather than Options.
            babyHealth_slider.Slider.SetValueWithoutNotify(active_settings.BonusGameOptions.BabyHealth);
            daddyHealth_slider.Slider.SetValueWithoutNotify(active_settings.BonusGameOptions.DaddyHealth);
        }

        /// <summary>
        /// Replaces the singleton's settings from the chosen data and refreshes the whole menu. It
        /// then assigns the slider through its notifying value property, which raises
        /// onValueChanged when the clamped value differs from the current one, so any listener
        /// wired to the slider receives the new game mode's points.
        /// </summary>
        public void SetGamemode(GamemodeSettings_Data data)
        {
            GamemodeSettings.instance.InitializeFromData(data);
            InitializeFromGamemodeSettings();
            pointsToWin_slider.Slider.value = data.gamemodeSettings.Options.pointsToWin;
        }

        /// <summary>
        /// The float-to-int cast truncates toward zero, e.g. 4.9 becomes 4; sliders set to whole
        /// numbers pass exact values.
        /// </summary>
        public void SetTimeLimit(float timelimit)
        {
            GamemodeSettings.instance.SetTimeLimit((int)timelimit);
        }

        public void SetFreeForAll(bool state)
        {
            GamemodeSettings.instance.SetFreeForAll(state);
        }

        public void SetXPointsWins(bool state)
        {
            GamemodeSettings.instance.SetXPointsWins(state);
        }

        public void SetAllowBabyRespawns(bool state)
        {
            GamemodeSettings.instance.SetBabySpawn(state);
        }

        public void SetAllowDaddyRespawns(bool state)
        {
            GamemodeSettings.instance.SetDaddySpawn(state);
        }

        public void SetRespawnTime(float time)
        {
            // Truncated like the time limit before reaching GamemodeSettings.
            GamemodeSettings.instance.SetRespawnTime((int)time);
        }

        public void SetPointsToWin(float points)
        {
            GamemodeSettings.instance.SetPointsToWin((int)points);
        }

        public void SetPerks(Perk_ArrowSelection.BuffOption perks)
        {
            GamemodeSettings.instance.SetPerks(perks);
        }

        public void SetSkinBuffs(Perk_ArrowSelection.BuffOption skins)
        {
            GamemodeSettings.instance.SetSkinBuffs(skins);
        }

        public void SetCameraMode(CameraMode_ArrowSelection.GamemodeCameraOptions mode)
        {
            GamemodeSettings.instance.SetCameraMode(mode);
        }

        public void SetBabyHealth(float health)
        {
            // Health sliders are truncated the same way.
            GamemodeSettings.instance.SetBabyHealth((int)health);
        }

        public void SetDaddyHealth(float health)
        {
            GamemodeSettings.instance.SetDaddyHealth((int)health);
        }
    }
}
