/*
 * Each frame, eases a profile's vignette toward a colour and intensity chosen from the character's
 * buffs and status. Set must run first: it binds the PPFX, starts the vignette from white at zero
 * intensity, and enables it according to the first party member's graphics save.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

namespace WELVEREN
{
    public class Vignette
    {
        private PPFX ppfx;
        private Color targetColor;
        private float targetIntesity;
        VignetteModel.Settings targetSettings;
        readonly Color freezingColor = new Color(.04f, .9f, .98f, 1f);

        public void Set(PPFX newPPFX, Character myCharacter)
        {
            ppfx = newPPFX;
            targetSettings = ppfx.GetProfile().vignette.settings;
            targetSettings.color = Color.white;
            targetSettings.intensity = 0.0f;
            ppfx.GetProfile().vignette.settings = targetSettings;
            ppfx.GetProfile().vignette.enabled = PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.vignette;
        }
        public void Update()
        {
            // Lerping by Time.deltaTime closes that fraction of the remaining gap each frame, so
            // changes ease in instead of snapping.
            targetColor = Color.Lerp(targetColor, GetTargetColor(), Time.deltaTime);
            targetSettings.color = targetColor;
            targetSettings.intensity = Mathf.Lerp(targetSettings.intensity, GetTargetIntensity(), Time.deltaTime);
            ppfx.GetProfile().vignette.settings = targetSettings;
        }
        float GetTargetIntensity()
        {
            float target = 0;
            // Sickness of 60 reaches 0.3. Below that, burning, freezing or drowning raise the
            // target to 0.3 and sleepiness raises it to 0.5, with sleepiness winning.
            target = (ppfx.myCharacter.stats.sickness) * .005f;
            if(target < .3f)
            {
                if (ppfx.myCharacter.stats.IsBurning() || ppfx.myCharacter.stats.IsFreezing() || ppfx.myCharacter.stats.IsDrowning())
                    target = .3f;
                if(ppfx.myCharacter.buffManager.ContainsBuff(typeof(SleepyBuff)))
                    target = .5f;
            }
            return target;
        }
        Color GetTargetColor()
        {
            // The order is sleepy, then burning, freezing, drowning and sickness; when none is
            // active, the current colour is kept.
            if (ppfx.myCharacter.buffManager.ContainsBuff(typeof(SleepyBuff)))
                return Color.black;
            if (ppfx.myCharacter.stats.IsBurning())
                return Color.red;
            else if (ppfx.myCharacter.stats.IsFreezing())
                return freezingColor;
            else if (ppfx.myCharacter.stats.IsDrowning())
                return Color.blue;
            else if (ppfx.myCharacter.stats.sickness > 0)
                return Color.green;
            return targetColor;
        }
        public PPFX GetPPFX()
        {
            return ppfx;
        }
    }
}
