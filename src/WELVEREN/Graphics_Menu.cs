/*
 * Edits the current editor's GraphicsSave through the Settings_Menu base, following the same
 * pattern as the gameplay menu: copy-constructed cache and restore, silent loading of controls in
 * SetupControls, and public setters bound to controls. Unlike the gameplay setters, these call
 * methods on GraphicsSave instead of assigning fields. RestoreDefaults extends the base by calling
 * the save's OnUpdated with the current editor and then reloading the controls so they show the
 * values now in the save.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class Graphics_Menu : Settings_Menu<GraphicsSave>
    {
        [SerializeField]
        private ResolutionSelection resolution_selection;
        [SerializeField]
        private ScreenModeSelection screen_mode_selection;
        [SerializeField]
        private TextureQualitySelect texture_quality_selection;
        [SerializeField]
        private ShadowSelect shadow_selection;
        [SerializeField]
        private PhysicsFramerate physics_selection;

        [SerializeField]
        private WELVERENSlider resolution_scale;
        [SerializeField]
        private WELVERENSlider fov_scale;
        [SerializeField]
        private WELVERENSlider splitscreenborder_scale;
        [SerializeField]
        private WELVERENSlider grassdensity_scale;

        [SerializeField]
        private WELVERENToggle aa_toggle;
        [SerializeField]
        private WELVERENToggle vsync_toggle;
        [SerializeField]
        private WELVERENToggle bloom_toggle;
        [SerializeField]
        private WELVERENToggle sickness_toggle;
        [SerializeField]
        private WELVERENToggle vignette_toggle;
        [SerializeField]
        private WELVERENToggle motionblur_toggle;
        [SerializeField]
        private WELVERENToggle lights_toggle;
        [SerializeField]
        private WELVERENToggle reflections_toggle;
        [SerializeField]
        private WELVERENToggle splitvertical_toggle;
        [SerializeField]
        private WELVERENToggle ambientOcclusion_toggle;

        protected override GraphicsSave GetPlayerSave()
        {
            return CurrentEditor.GameSaveData.GraphicsSave;
        }

        protected override void CacheSave()
        {
            // Keeps a separate GraphicsSave built from the live one so later edits to the live
            // save leave the cache alone.
            cached_save = new GraphicsSave(GetPlayerSave());
        }

        protected override void RestoreCachedSave()
        {
            // Assigns a new copy, so cached_save stays usable for a later restore.
            CurrentEditor.GameSaveData.GraphicsSave = new GraphicsSave(cached_save);
        }

        protected override void SetupControls()
        {
            // Fetched once; every line below reads the same object that CurrentEditor's setters
            // modify.
            var save = GetPlayerSave();
            resolution_selection.SetSelectionSilent(save.resolution);
            screen_mode_selection.SetSelectionSilent(save.screenMode);
            texture_quality_selection.SetSelectionSilent(save.textureQuality);
            shadow_selection.SetSelectionSilent(save.shadows);
            // Unlike its neighbours this uses SetSelection rather than a Silent variant.
            physics_selection.SetSelection(save.PhysicsFrameRate);
            resolution_scale.Slider.SetValueWithoutNotify(save.resoultionScaling);
            fov_scale.Slider.SetValueWithoutNotify(save.fovScaling);
            splitscreenborder_scale.Slider.SetValueWithoutNotify(save.splitscreenBorderPercentage);
            grassdensity_scale.Slider.SetValueWithoutNotify(save.GrassDensity);
            aa_toggle.SetToggleSilent(save.antialiasing_bool);
            vsync_toggle.SetToggleSilent(save.vSync);
            bloom_toggle.SetToggleSilent(save.bloom);
            sickness_toggle.SetToggleSilent(save.chromatic);
            vignette_toggle.SetToggleSilent(save.vignette);
            motionblur_toggle.SetToggleSilent(save.motionBlur);
            lights_toggle.SetToggleSilent(save.lighting);
            reflections_toggle.SetToggleSilent(save.reflections);
            // The save stores a SplitscreenMode, but the toggle is on only for Vertical; any other
            // mode shows it off.
            splitvertical_toggle.SetToggleSilent(save.splitscreenMode == GraphicsSave.SplitscreenMode.Vertical);
            ambientOcclusion_toggle.SetToggleSilent(save.ambientOcclusion);
        }

        public void SetResolution(string resolution)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetResoultion(resolution);
        }

        public void SetResolutionScale(float value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetResoultionScaling(value);
        }

        public void SetScreenMode(FullScreenMode mode)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetScreenMode(mode);
        }

        public void SetShadows(ShadowSelect.WELVERENShadow shadow)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetShadow(shadow);
        }

        public void SetFOV(float value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetFovScaling(value);
        }

        public void SetSplitscreenBorder(float value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetSplitScreenBorderPercent(value);
        }

        public void SetSplitVertical(bool value)
        {
            // Hands the toggle's bool to GraphicsSave, which takes it as the split-screen mode
            // argument.
            CurrentEditor.GameSaveData.GraphicsSave.SetSplitScreenMode(value);
        }

        public void SetAntiAliasing(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetAntiAliasing(value);
        }

        public void SetVSync(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetVerticalSync(value);
        }

        public void SetBloom(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetBloom(value);
        }

        public void SetSickness(bool value)
        {
            // The "sickness" toggle drives chromatic aberration, matching the chromatic field
            // loaded into it in SetupControls.
            CurrentEditor.GameSaveData.GraphicsSave.SetChromaticAbberation(value);
        }

        public void SetVignette(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetVignette(value);
        }

        public void SetMotionBlur(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetMotionBlur(value);
        }

        public void SetLights(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetLighting(value);
        }

        public void SetReflections(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetReflections(value);
        }

        /// <summary>
        /// Texture quality and physics frame rate arrive as ints, unlike the float sliders.
        /// </summary>
        public void SetTextureQuality(int value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetTextureQuality(value);
        }

        public void SetGrassDensity(float value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetGrassDensity(value);
        }

        public void SetPhysicsFrameRate(int value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetPhysicsFrameRate(value);
        }

        public void SetAmbientOcclusion(bool value)
        {
            CurrentEditor.GameSaveData.GraphicsSave.SetAmbientOcclusion(value);
        }

        public override void RestoreDefaults()
        {
            // Order matters: the base runs first, OnUpdated is then told which editor's save
            // changed, and SetupControls runs last so the controls show the save's current values
            // rather than the previous ones.
            base.RestoreDefaults();
            GetPlayerSave().OnUpdated(CurrentEditor);
            SetupControls();
        }
    }
}
