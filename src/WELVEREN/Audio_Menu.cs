/*
 * Binds the audio settings menu to the current player's AudioSave. The sliders and toggle are
 * filled silently from the save, and the setter methods write straight into that save. A copy
 * taken by CacheSave can be swapped back in by RestoreCachedSave to undo edits.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Audio_Menu : Settings_Menu<AudioSave>
    {
        [SerializeField]
        WELVERENSlider master_slider;

        [SerializeField]
        WELVERENSlider music_slider;

        [SerializeField]
        WELVERENSlider sfx_slider;

        [SerializeField]
        WELVERENToggle classicMusic_toggle;

        protected override AudioSave GetPlayerSave()
        {
            return CurrentEditor.GameSaveData.AudioSave;
        }

        protected override void SetupControls()
        {
            // SetValueWithoutNotify fills the slider without firing its change event, so loading
            // the menu does not call the setters below.
            master_slider.Slider.SetValueWithoutNotify(GetPlayerSave().masterVolume);
            music_slider.Slider.SetValueWithoutNotify(GetPlayerSave().musicVolume);
            sfx_slider.Slider.SetValueWithoutNotify(GetPlayerSave().sfxVolume);
            classicMusic_toggle.SetToggleSilent(GetPlayerSave().ClassicMusic);
        }

        protected override void CacheSave()
        {
            cached_save = new AudioSave(GetPlayerSave());
        }
        protected override void RestoreCachedSave()
        {
            // A new AudioSave is built from the cache rather than installing cached_save itself,
            // so the cached copy stays apart from the live save and can be restored again.
            CurrentEditor.GameSaveData.AudioSave = new AudioSave(cached_save); 
        }

        public override void RestoreDefaults()
        {
            base.RestoreDefaults();
            // After the base reset, the save's current values are pushed back through the setter
            // methods, so the save's own SetXVolume methods run for the reset values; classic
            // music is forced off.
            SetMusicVolume(GetPlayerSave().musicVolume);
            SetMasterVolume(GetPlayerSave().masterVolume);
            SetSFXVolume(GetPlayerSave().sfxVolume);
            SetClassicMusic(false);
        }

        public void SetMusicVolume(float value)
        {
            GetPlayerSave().SetMusicVolume(value);
        }

        public void SetMasterVolume(float value)
        {
            GetPlayerSave().SetMasterVolume(value);
        }

        public void SetSFXVolume(float value)
        {
            GetPlayerSave().SetSfxVolume(value);
        }

        public void SetClassicMusic(bool state)
        {
            GetPlayerSave().ClassicMusic = state;
        }
    }
}
