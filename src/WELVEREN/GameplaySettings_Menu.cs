/*
 * Edits the gameplay part of the current editor's save through the generic Settings_Menu base.
 * CacheSave stores a new GameplaySave built from the live one in cached_save, and
 * RestoreCachedSave replaces the live save with another new copy of cached_save, so the cached
 * object itself is never placed into the save and can be restored again. SetupControls loads saved
 * values into the sliders and toggles silently, and each public Set method writes one control's
 * change straight into the live save.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class GameplaySettings_Menu : Settings_Menu<GameplaySave>
    {
        public static bool AchievementCheat;

        [FoldoutAttribute("Sliders")]
        [SerializeField]
        private WELVERENSlider uiScaling_slider;
        [FoldoutAttribute("Sliders")]
        [SerializeField]
        private WELVERENSlider pingWarning_slider;

        [FoldoutAttribute("Toggles")]
        [SerializeField]
        private WELVERENToggle onScreenControls;
        [FoldoutAttribute("Toggles")]
        [SerializeField]
        private WELVERENToggle tips;
        [FoldoutAttribute("Toggles")]
        [SerializeField]
        private WELVERENToggle chat;
        [FoldoutAttribute("Toggles")]
        [SerializeField]
        private WELVERENToggle crossPlatform;
        [FoldoutAttribute("Toggles")]
        [SerializeField]
        private WELVERENToggle statNumbers;

        public override void OnEnable()
        {
            base.OnEnable();
            // Runs after the base OnEnable and always edits the first party member's save;
            // PartyMembers must hold at least one entry or the index throws.
            OpenForPartyMember(PartyManager.instance.PartyMembers[0]);
        }

        protected override GameplaySave GetPlayerSave()
        {
            // Returns the live object, so changes through it are immediate.
            return CurrentEditor.GameSaveData.GameplaySave;
        }

        protected override void CacheSave()
        {
            cached_save = new GameplaySave(GetPlayerSave());
        }

        protected override void RestoreCachedSave()
        {
            CurrentEditor.GameSaveData.GameplaySave = new GameplaySave(cached_save);
        }

        protected override void SetupControls()
        {
            uiScaling_slider.Slider.SetValueWithoutNotify(CurrentEditor.GameSaveData.GameplaySave.HUDScale);
            pingWarning_slider.Slider.SetValueWithoutNotify(CurrentEditor.GameSaveData.GameplaySave.showPingMin);
            // Pairing to keep in sync with the setters: the on-screen controls toggle maps to
            // showToolTips and the tips toggle to showBlueTextTips.
            onScreenControls.SetToggleSilent(CurrentEditor.GameSaveData.GameplaySave.showToolTips);
            tips.SetToggleSilent(CurrentEditor.GameSaveData.GameplaySave.showBlueTextTips);
            statNumbers.SetToggleSilent(CurrentEditor.GameSaveData.GameplaySave.ShowStatNumbers);
            chat.SetToggleSilent(CurrentEditor.GameSaveData.GameplaySave.showChat);
            crossPlatform.SetToggleSilent(CurrentEditor.GameSaveData.GameplaySave.crossPlayEnabled);
        }

        /// <summary>
        /// Each setter writes the live save immediately; RestoreCachedSave is what brings back the
        /// values cached earlier.
        /// </summary>
        public void SetUIScaling(float value)
        {
            CurrentEditor.GameSaveData.GameplaySave.HUDScale = value;
        }

        public void SetPingWarningLimit(float value)
        {
            CurrentEditor.GameSaveData.GameplaySave.showPingMin = value;
        }

        public void SetOnScreenControls(bool value)
        {
            CurrentEditor.GameSaveData.GameplaySave.showToolTips = value;
        }

        public void SetShowTips(bool value)
        {
            CurrentEditor.GameSaveData.GameplaySave.showBlueTextTips = value;
        }

        public void SetChat(bool value)
        {
            CurrentEditor.GameSaveData.GameplaySave.showChat = value;
        }

        public void SetCrossplatform(bool value)
        {
            CurrentEditor.GameSaveData.GameplaySave.crossPlayEnabled = value;
        }

        public void SetStatNumbers(bool value)
        {
            CurrentEditor.GameSaveData.GameplaySave.ShowStatNumbers = value;
        }
    }
}
