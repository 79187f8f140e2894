/*
 * One graphics preset asset: Apply pushes its values into quality, render, time, physics and
 * frame-rate settings and toggles effects on each passed post-processing profile. Nothing changes
 * until Apply is called, and each call overwrites the global settings it touches.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

namespace WELVEREN {
    [CreateAssetMenu(menuName = @"Scriptables\GraphicsConfig")]
    public class SpecificGraphics : ScriptableObject {
        [Header("Must be 0, 2, 4, or 8.")]
        public bool AntiAliasing = false;
        public bool motionBlur;
        public bool Reflections;
        public bool UseRoomClipping;
        public bool UseHDR = true;
        public bool UseANYPPFX = true;
        public bool UseVSync = true;
        public bool AmbientOcclusion = true;
        public bool Bloom = true;
        public bool depthOfField = true;
        public bool lighting = true;
        public bool chromatic = true;
        public bool vignette = true;
        public ShadowQuality shadowQuality = ShadowQuality.All;
        public ShadowResolution shadowResolution = ShadowResolution.VeryHigh;
        public int defaultSolverIterations = 6;
        public int defaultSolverVelocityIterations = 6;
        public bool autoSyncTransforms = true;

        public int TargetFrameRate = 120;

        /// <summary>
        /// Seconds per physics step; the upper end 0.03334 gives about 30 steps per second.
        /// </summary>
        [Range(0.01667f /* = 60 fps */, 0.03334f)] public float FixedDeltaTime;

        [Range(0.5f, 1.0f)]
        public float resolutionScale = 1.0f;

        /// <summary>
        /// When false, Apply turns off automatic physics stepping, so physics advances only through
        /// calls to Physics.Simulate.
        /// </summary>
        public bool AutoSimulate = false;

        public void Apply(PostProcessingProfile[] profiles) {
            // A vSyncCount of 1 syncs each frame to one screen refresh, and 0 turns vsync off.
            QualitySettings.vSyncCount = UseVSync ? 1 : 0;
            // Ambient occlusion goes to a shared effect setting rather than the profiles, so
            // Scriptables.instance must exist before Apply.
            Scriptables.instance.specialCameraEffectData.useAmbientOcclusion = this.AmbientOcclusion;
            // Every passed profile gets the same six effect flags; an empty array changes no
            // profile.
            for(int i = 0; i < profiles.Length; i++) {
                profiles[i].antialiasing.enabled = AntiAliasing;
                profiles[i].bloom.enabled = Bloom;
                profiles[i].depthOfField.enabled = depthOfField;
                profiles[i].motionBlur.enabled = motionBlur;
                profiles[i].chromaticAberration.enabled = chromatic;
                profiles[i].vignette.enabled = vignette;
            }

            // The sun object is toggled only if render settings name one, and ambient light
            // switches between the map's two colors only when a Map instance exists.
            if(RenderSettings.sun != null) {
                RenderSettings.sun.gameObject.SetActive(lighting);
            }
            if(Map.instance) {
                if(lighting) {
                    RenderSettings.ambientLight = Map.instance.whenLightingON;
                } else {
                    RenderSettings.ambientLight = Map.instance.whenLightingOFF;
                }
            }

            QualitySettings.shadows = shadowQuality;
            QualitySettings.shadowResolution = shadowResolution;
            Time.fixedDeltaTime = FixedDeltaTime;

            Physics.defaultSolverIterations = defaultSolverIterations;
            Physics.defaultSolverVelocityIterations = defaultSolverVelocityIterations;

            Application.targetFrameRate = TargetFrameRate;

            Physics.autoSimulation = AutoSimulate;
            Physics.autoSyncTransforms = autoSyncTransforms;
        }
    }
}
