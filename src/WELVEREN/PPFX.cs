/*
 * Drives a human player's post-processing profile from character state. Set loads the profile,
 * clears the vignette and chromatic aberration, then hands the profile to the Vignette. Update,
 * called each frame, moves the vignette toward its targets and sets aberration from sickness and
 * drowning. The profile settings are structs, so each change is copied, edited and assigned back.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

namespace WELVEREN
{
    public class PPFX
    {
        [HideInInspector]
        public Character myCharacter;
        private PostProcessingProfile prof;
        private Vignette vignette = new Vignette();
        private string PPFX_PATH = "PPFX/Player";
        private MSUnderWaterEffect dizzyEffect;
        ChromaticAberrationModel.Settings chromaticAberrationSettings;

        float dizzyValue;
        public void Set(Character myCharacter, int playerId)
        {
            this.myCharacter = myCharacter;
            // Bots get no profile, because Set returns before loading one.
            if (myCharacter.IsBot())
                return;
            // The resource path is the base path followed by the character's playerId.
            prof = Resources.Load<PostProcessingProfile>(PPFX_PATH + myCharacter.playerId);
            Reset();
            dizzyEffect = myCharacter.cameras.GetCameraComponent(typeof(MSUnderWaterEffect)) as MSUnderWaterEffect;
            vignette.Set(this, myCharacter);
            // This copy is taken after Reset, so the cached settings start at intensity 0.
            chromaticAberrationSettings = prof.chromaticAberration.settings;
        }
        void Reset()
        {
            VignetteModel.Settings vigSettings = prof.vignette.settings;
            vigSettings.color = Color.black;
            vigSettings.intensity = 0;
            prof.vignette.settings = vigSettings;
            prof.vignette.enabled = false;
            ChromaticAberrationModel.Settings resetChromaticAberrationSettings = prof.chromaticAberration.settings;
            resetChromaticAberrationSettings.intensity = 0f;
            prof.chromaticAberration.settings = resetChromaticAberrationSettings;
        }
        public void Update()
        {
            vignette.Update();
            UpdateDizzyEffects();
            UpdateChromaticAberration();
        }
        public PostProcessingProfile GetProfile()
        {
            return prof;
        }
        public Vignette GetVignette()
        {
            return vignette;
        }
        void UpdateDizzyEffects()
        {
            dizzyValue = GetDizzyValue();
        }
        float GetDizzyValue()
        {
            return 0;
        }
        void UpdateChromaticAberration()
        {
            // Mathf.Lerp clamps its input, so sickness of 50 or below gives 0, 75 gives 0.5 and
            // 100 or more gives 1.
            chromaticAberrationSettings.intensity = Mathf.Lerp(0, 1, (myCharacter.stats.sickness - 50f) * .02f);
            // Drowning replaces the sickness result with full intensity.
            if (myCharacter.stats.IsDrowning())
                chromaticAberrationSettings.intensity = 1f;
            prof.chromaticAberration.settings = chromaticAberrationSettings;
        }
    }
}
