/*
 * Holds one player's graphics options and pushes them into Unity. Resolution, screen mode,
 * resolution scaling, texture limit, vsync, shadows and physics rate go to Screen, QualitySettings
 * and Time. Antialiasing, bloom, depth of field, motion blur, chromatic aberration and vignette
 * are written into every post-processing profile from PPFXProfiles. Most setters return early when
 * the value is unchanged and otherwise apply the change at once; a few only store a value.
 * OnUpdated reapplies everything, but only for the local player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using WELVEREN;
using static ShadowSelect;

[System.Serializable]
public class GraphicsSave : SaveFile
{

    public enum SplitscreenMode { Horizontal, Vertical };

    /// <summary>
    /// Holds Resolution.ToString() text that should match one entry of Screen.resolutions. Empty
    /// means the native resolution is chosen on apply and written back here.
    /// </summary>
    public string resolution;
    public FullScreenMode screenMode;
    public float resoultionScaling; //combined with Antialiasing creates DSR.
    [SerializeField]
    float grassDensity = 25;
    /// <summary>
    /// Read-only from outside; SetGrassDensity stores the value without applying it.
    /// </summary>
    public float GrassDensity {
        get {
            return grassDensity;
        }
    }
    public float fovScaling = 60;
    public int antialiasing; //deprecated
    public bool antialiasing_bool;
    public int textureQuality;
    public bool vSync;
    public bool ambientOcclusion;
    public bool bloom;
    public bool depthOfField;
    public bool motionBlur;
    public bool lighting;
    public bool chromatic;
    public bool vignette;
    public bool reflections;
    public WELVERENShadow shadows;
    public SplitscreenMode splitscreenMode;
    public float splitscreenBorderPercentage;
    public int PhysicsFrameRate;

    public GraphicsSave() {
        RestoreDefaults();
    }
    /// <summary>
    /// Field-by-field copy. Changing the copy through its setters still applies to Unity globally
    /// but leaves the source object's fields unchanged.
    /// </summary>
    public GraphicsSave(GraphicsSave save) {
        resolution = save.resolution;
        screenMode = save.screenMode;
        resoultionScaling = save.resoultionScaling;
        fovScaling = save.fovScaling;
        antialiasing_bool = save.antialiasing_bool;
        textureQuality = save.textureQuality;
        vSync = save.vSync;
        ambientOcclusion = save.ambientOcclusion;
        bloom = save.bloom;
        depthOfField = save.depthOfField;
        motionBlur = save.motionBlur;
        lighting = save.lighting;
        shadows = save.shadows;
        chromatic = save.chromatic;
        vignette = save.vignette;
        reflections = save.reflections;
        splitscreenBorderPercentage = save.splitscreenBorderPercentage;
        splitscreenMode = save.splitscreenMode;
        PhysicsFrameRate = save.PhysicsFrameRate;
        grassDensity = save.grassDensity;
    }

    /// <summary>
    /// Uses the PC defaults. These leave resolution empty, so the next apply picks the native
    /// resolution.
    /// </summary>
    public override void RestoreDefaults() {
        RestoreDefaultsPC();
    }
    private void RestoreDefaultsPC() {
        resolution = string.Empty;
        screenMode = FullScreenMode.FullScreenWindow;
        resoultionScaling = 100;
        fovScaling = 60;
        antialiasing_bool = true;
        textureQuality = 0;
        vSync = false;
        ambientOcclusion = true;
        bloom = true;
        depthOfField = false;
        motionBlur = false;
        lighting = true;
        chromatic = true;
        vignette = true;
        reflections = false;
        shadows = WELVERENShadow.VeryHigh;
        splitscreenMode = SplitscreenMode.Horizontal;
        splitscreenBorderPercentage = 0;
        PhysicsFrameRate = 0;
        grassDensity = 25;
    }
    private void RestoreMobileDefaults() {
        resolution = string.Empty;
        screenMode = FullScreenMode.FullScreenWindow;
        resoultionScaling = 100;
        fovScaling = 60;
        antialiasing_bool = false;
        textureQuality = 0;
        vSync = false;
        ambientOcclusion = false;
        bloom = false;
        depthOfField = false;
        motionBlur = false;
        lighting = true;
        chromatic = true;
        vignette = true;
        reflections = false;
        shadows = WELVERENShadow.High;
        splitscreenMode = SplitscreenMode.Horizontal;
        splitscreenBorderPercentage = 0;
        PhysicsFrameRate = 0;
        grassDensity = 25;
    }
    private void RestoreConsoleDefaults() {
        resolution = string.Empty;
        screenMode = FullScreenMode.ExclusiveFullScreen;
        resoultionScaling = 100;
        fovScaling = 60;
        antialiasing_bool = false;
        textureQuality = 0;
        vSync = true;
        ambientOcclusion = true;
        bloom = true;
        depthOfField = true;
        motionBlur = false;
        lighting = true;
        chromatic = true;
        vignette = true;
        reflections = false;
        shadows = WELVERENShadow.VeryHigh;
        splitscreenMode = SplitscreenMode.Horizontal;
        splitscreenBorderPercentage = 0;
        PhysicsFrameRate = 0;
        grassDensity = 25;
    }

    /// <summary>
    /// Looks for a supported mode whose size equals the monitor's system size and returns the first
    /// match, whatever its refresh rate. If none match, it falls back to the current resolution's
    /// text.
    /// </summary>
    private string GetNativeResolution() {
        string result = string.Empty;
        for (int i = 0; i < Screen.resolutions.Length; i++) {
            if (Screen.resolutions[i].width.Equals(Display.main.systemWidth) && Screen.resolutions[i].height.Equals(Display.main.systemHeight)) {
                return Screen.resolutions[i].ToString();
            }
        }
        return Screen.currentResolution.ToString();
    }

    public void SetResoultion(string resolution) {
        // Skipping equal values avoids calling Screen.SetResolution again for the same mode.
        if (this.resolution == resolution) {
            return;
        }

        this.resolution = resolution;
        ApplyResolution();
    }
    private void ApplyResolution() {
        Resolution res;
        // Writes the detected native text back into resolution, so after one apply the field stays
        // filled until RestoreDefaults clears it.
        if (string.IsNullOrEmpty(resolution) ) {
            resolution = GetNativeResolution();
            res = StringToResolution(resolution);
        } else {
            res = StringToResolution(resolution);
        }
        // Passes screenMode as well, so the stored mode is applied together with the size.
        Screen.SetResolution(res.width, res.height, screenMode, res.refreshRate);
    }
    public void SetScreenMode(FullScreenMode screenMode) {
        if (this.screenMode == screenMode) {
            return;
        }
        this.screenMode = screenMode;
        ApplyScreenMode();
    }
    private void ApplyScreenMode() {
        Screen.fullScreenMode = screenMode;
    }
    public void SetResoultionScaling(float percent) {
        if (resoultionScaling == percent) {
            return;
        }

        resoultionScaling = percent;
        ApplyResolutionScaling();
    }
    public void SetFovScaling(float percent) {
        if (fovScaling == percent) {
            return;
        }

        fovScaling = percent;
        // The early-return check compares the unclamped request, and clamping happens only after
        // storing: 120 becomes 110 and 30 becomes 45. Nothing in this class applies the FOV; it is
        // only stored.
        fovScaling = Mathf.Clamp(fovScaling, 45, 110f);
    }

    private void ApplyResolutionScaling() {
        // The percentage is passed through unchanged, so the default 100 is written as 100.
        QualitySettings.resolutionScalingFixedDPIFactor = resoultionScaling;
    }

    public void SetAntiAliasing(bool aa) {
        if (antialiasing_bool == aa) {
            return;
        }

        this.antialiasing_bool = aa;
        ApplyAntiAliasing();
    }

    private void ApplyAntiAliasing() {
        UpdateAllPPFXProfiles();
    }

    public void SetTextureQuality(int quality) {
        if (textureQuality == quality) {
            return;
        }

        this.textureQuality = quality;
        ApplyTextureQuality();
    }
    private void ApplyTextureQuality() {
        // Unity's master texture limit drops mip levels: 0 is full size, 1 is half size, 2 is
        // quarter size.
        QualitySettings.masterTextureLimit = textureQuality;
    }

    public void SetVerticalSync(bool state) {
        if (vSync == state) {
            return;
        }

        vSync = state;
        ApplyVSync();
    }
    private void ApplyVSync() {
        if (vSync) {
            // 1 waits for each vertical blank; 0 turns vsync off.
            QualitySettings.vSyncCount = 1;
        } else {
            QualitySettings.vSyncCount = 0;
        }
    }

    public void SetAmbientOcclusion(bool state) {
        if (this.ambientOcclusion == state) {
            return;
        }

        this.ambientOcclusion = state;
        ApplyAmbientOcc();
    }
    private void ApplyAmbientOcc() {
        // Only characters active right now get the change; this method does not reach characters
        // created later.
        IReadOnlyList<Character> characters = Character.ActiveCharacters;
        for (int i = 0; i < characters.Count; i++) {
            characters[i].cameras.SetHBAO(ambientOcclusion);
        }
    }

    public void SetGrassDensity( float value ) {
        grassDensity = value;
    }
    public void SetBloom(bool state) {
        if (bloom == state) {
            return;
        }

        bloom = state;
        ApplyBloom();
    }
    private void ApplyBloom() {
        UpdateAllPPFXProfiles();
    }
    public void SetChromaticAbberation(bool state) {
        if (chromatic == state) {
            return;
        }
        Debug.Log("SET CHROMATIC: " + state);
        chromatic = state;
        ApplyChromatic();
    }
    private void ApplyChromatic() {
        UpdateAllPPFXProfiles();
    }
    public void SetVignette(bool state) {
        if (vignette == state) {
            return;
        }

        vignette = state;
        ApplyVignette();
    }
    private void ApplyVignette() {
        UpdateAllPPFXProfiles();
    }
    public void SetDepthOfField(bool state) {
        if (depthOfField == state) {
            return;
        }

        depthOfField = state;
        ApplyDOF();
    }
    private void ApplyDOF() {
        UpdateAllPPFXProfiles();
    }
    public void SetMotionBlur(bool state) {
        if (motionBlur == state) {
            return;
        }
        motionBlur = state;
        ApplyMotionBlur();
    }
    private void ApplyMotionBlur() {
        UpdateAllPPFXProfiles();
    }
    public void SetLighting(bool state) {
        if (lighting == state) {
            return;
        }
        lighting = state;
        ApplyLighting();
    }
    /// <summary>
    /// Lighting is applied only when no GameMode instance exists; otherwise this returns without
    /// changes.
    /// </summary>
    private void ApplyLighting()
    {
        if (GameMode.instance)
            return;

        if (RenderSettings.sun != null)
        {
            // Turning lighting off deactivates the scene's sun object. The ambient colour is then
            // taken from the map's own on or off value, when a map exists.
            RenderSettings.sun.gameObject.SetActive(lighting);
        }
        if (Map.instance)
        {
            if (lighting)
                RenderSettings.ambientLight = Map.instance.whenLightingON;
            else
                RenderSettings.ambientLight = Map.instance.whenLightingOFF;
        }
    }
    /// <summary>
    /// Only stored; nothing in this class applies it.
    /// </summary>
    public void SetReflections(bool state) {
        reflections = state;
    }

    public void SetShadow(WELVERENShadow shadow) {
        if (shadows == shadow) {
            return;
        }
        shadows = shadow;
        ApplyShadows();
    }
    private void ApplyShadows() {
        // Off disables shadows and leaves shadow resolution as it was. Every other level enables
        // all shadows and maps to the Unity resolution of the same name.
        if (shadows == WELVERENShadow.Off) {
            QualitySettings.shadows = ShadowQuality.Disable;
        } else {
            QualitySettings.shadows = ShadowQuality.All;
        }

        if (shadows == WELVERENShadow.VeryHigh) {
            QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
        } else if (shadows == WELVERENShadow.High) {
            QualitySettings.shadowResolution = ShadowResolution.High;
        } else if (shadows == WELVERENShadow.Medium) {
            QualitySettings.shadowResolution = ShadowResolution.Medium;
        } else if (shadows == WELVERENShadow.Low) {
            QualitySettings.shadowResolution = ShadowResolution.Low;
        }
    }

    public void SetSplitScreenBorderPercent(float percent) {
        splitscreenBorderPercentage = percent;
    }
    /// <summary>
    /// true chooses a vertical split and false a horizontal one; the value is only stored.
    /// </summary>
    public void SetSplitScreenMode(bool useVertical) {
        if (useVertical) {
            splitscreenMode = SplitscreenMode.Vertical;
        } else {
            splitscreenMode = SplitscreenMode.Horizontal;
        }
    }

    public void SetPhysicsFrameRate( int i ) {
        PhysicsFrameRate = i;
    }
    private void ApplyPhysicsFrameRate() {
        // PhysicsFramerate.GetFixedTimeStepValue turns the stored int into a fixed timestep. This
        // runs only from OnUpdated, so SetPhysicsFrameRate alone does not change
        // Time.fixedDeltaTime.
        Time.fixedDeltaTime = ((PhysicsFramerate.GetFixedTimeStepValue(PhysicsFrameRate)));
    }

    /// <summary>
    /// Matches by exact ToString text. A string that matches no supported mode falls back to the
    /// current resolution instead of failing.
    /// </summary>
    private Resolution StringToResolution( string res ) {
        for( int i = 0; i < Screen.resolutions.Length; i++ ) {
            if (Screen.resolutions[i].ToString().Equals(res)) {
                return Screen.resolutions[i];
            }
        }
        return Screen.currentResolution;
    }

    /// <summary>
    /// Every post-processing setter calls this, so all six flags are rewritten on all profiles, not
    /// only the one that changed. Nothing happens while no GameManager instance exists, so a change
    /// made then reaches the profiles only on a later call.
    /// </summary>
    private void UpdateAllPPFXProfiles() {
        if (GameManager.instance) {
            PostProcessingProfile[] profiles = PPFXProfiles.GetPPFXProfiles();
            for (int i = 0; i < profiles.Length; i++) {
                profiles[i].antialiasing.enabled = antialiasing_bool;
                profiles[i].bloom.enabled = bloom;
                profiles[i].depthOfField.enabled = depthOfField;
                profiles[i].motionBlur.enabled = motionBlur;
                profiles[i].chromaticAberration.enabled = chromatic;
                profiles[i].vignette.enabled = vignette;
            }
        }
    }

    public void OnUpdated(PartyMember partyMember)
    {
        //partyMember == 0 is local player.
        if (partyMember.GameId != 0) {
            return;
        }

        // Reapplies in a fixed order: resolution before screen mode, then quality, effects,
        // lighting, shadows and physics timestep.
        UpdateAllPPFXProfiles();
        ApplyResolution();
        ApplyScreenMode();
        ApplyResolutionScaling();
        ApplyTextureQuality();
        ApplyAntiAliasing();
        ApplyVSync();
        ApplyAmbientOcc();
        ApplyMotionBlur();
        ApplyBloom();
        ApplyDOF();
        ApplyLighting();
        ApplyShadows();
        ApplyPhysicsFrameRate();

        SetSplitScreenBorderPercent(splitscreenBorderPercentage);
        if (splitscreenMode == SplitscreenMode.Horizontal) {
            SetSplitScreenMode(false);
        } else {
            SetSplitScreenMode(true);
        }
    }

    public override bool Equals(object obj)
    {
        if (obj == null || GetType().Equals(obj.GetType()) == false)
        {
            return false;
        }
        else
        {
            GraphicsSave save = (GraphicsSave)obj;
            // Compares every stored option except the int antialiasing. Floats are compared
            // exactly, so 60 and 60.0001 differ.
            return ((save.resolution == this.resolution) 
                && (save.screenMode == this.screenMode) 
                && (save.resoultionScaling == this.resoultionScaling)
                && (save.fovScaling == this.fovScaling)
                && (save.antialiasing_bool == this.antialiasing_bool) 
                && (save.textureQuality == this.textureQuality) 
                && (save.vSync == this.vSync) 
                && (save.ambientOcclusion == this.ambientOcclusion) 
                && (save.bloom == this.bloom) 
                && (save.depthOfField == this.depthOfField) 
                && (save.motionBlur == this.motionBlur) 
                && (save.lighting == this.lighting) 
                && (save.shadows == this.shadows) 
                && (save.chromatic == this.chromatic) 
                && (save.vignette == this.vignette)
                && (save.splitscreenBorderPercentage == this.splitscreenBorderPercentage) 
                && (save.splitscreenMode == this.splitscreenMode)
                && (save.PhysicsFrameRate == this.PhysicsFrameRate)
                && (save.reflections == this.reflections)
                && (save.grassDensity == this.grassDensity));
        }
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
