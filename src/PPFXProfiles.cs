/*
 * Singleton registry of post-processing profiles, reachable through static getters by index.
 * Profiles are shared assets, so each profile's vignette and chromatic aberration are reset when
 * the singleton wakes and again whenever one of these components is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class PPFXProfiles : MonoBehaviour
{
    [HideInInspector]
    public static PPFXProfiles instance;

    [SerializeField]
    private PostProcessingProfile[] profiles;

    public static PostProcessingProfile GetPPFXProfile(int id)
    {
        if (instance == null)
        {
            Debug.LogError("Error. Need a PPFXProfiles instance to get profiles.");
            return null;
        }
        else
        {
            // There is no bounds check: id must be in 0 to profiles.Length - 1, or the array
            // access throws.
            return instance.profiles[id];
        }
    }

    public static PostProcessingProfile[] GetPPFXProfiles()
    {
        if (instance == null)
        {
            Debug.LogError("Error. Need a PPFXProfiles instance to get profiles.");
            return null;
        }

        // Returns the array itself, so callers that change its entries change the registry.
        return instance.profiles;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ResetAllPPFX();
        }
        else
        {
            // The duplicate's OnDestroy still runs and resets all profiles through the surviving
            // instance.
            DestroyImmediate(gameObject);
        }
    }

    private void OnDestroy()
    {
        // Runs for duplicates as well as the singleton, resetting the shared profiles through
        // whatever instance holds.
        ResetAllPPFX();
    }

    public static void ResetAllPPFX()
    {
        if (instance == null)
        {
            Debug.LogError("Error. There does not exist a PPFXProfile instance.");
            return;
        }

        for (int i = 0; i < instance.profiles.Length; i++)
        {
            ResetPPFX(i);
        }
    }

    public static void ResetPPFX(int i)
    {
        if (instance == null)
        {
            Debug.LogError("Error. There does not exist a PPFXProfile instance.");
            return;
        }

        // Reset vignette.
        VignetteModel.Settings vignetteSettings = instance.profiles[i].vignette.settings;
        // Settings is a struct, so it is copied, edited and then assigned back; changing the copy
        // alone would not affect the profile.
        vignetteSettings.color = Color.black;
        vignetteSettings.intensity = 0;
        instance.profiles[i].vignette.settings = vignetteSettings;
        // Vignette is also disabled, while chromatic aberration only gets zero intensity and keeps
        // its enabled state.
        instance.profiles[i].vignette.enabled = false;

        // Reset chromatic aberration.
        ChromaticAberrationModel.Settings chromaticSettings = instance.profiles[i].chromaticAberration.settings;
        chromaticSettings.intensity = 0;
        instance.profiles[i].chromaticAberration.settings = chromaticSettings;
    }
}
