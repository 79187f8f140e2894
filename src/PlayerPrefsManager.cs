/*
 * Gathers the PlayerPrefs key suffixes used for settings, cosmetics and progress. Per-player
 * floats are stored under keys made by joining a player id with a suffix, and the input settings
 * of local slots 0 to 3 can be reset to defaults.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    public const string NONAUTHPLAYER = "NONAUTHPLAYER";

    public const string MOUSESENSITIVITY = "MouseSensitivity";
    public const string JOYSTICKSENSITIVITY = "JoystickSensitivity";
    public const string TOUCHSENSITIVITY = "TOUCHSENSITIVITY";
    public const string MOUSEINVERT = "MouseInvert";
    public const string JOYSTICKINVERT = "JoystickInvert";
    public const string TOUCHINVERT = "TouchInvert";

    public const string MASTERVOLUME = "master_volume";
    public const string MUSICVOLUME = "music_volume";

    public const string BABYSKIN = "BabySkin";
    public const string BABYHAT = "BabyHat";
    public const string BABYGLASSES = "BabyGlasses";

    public const string DADDYSKIN = "DaddySkin";
    public const string DADDYHAT = "DaddyHat";
    public const string DaddyGLASSES = "DaddyGlasses";

    public const string XP = "XP";
    public const string CURRENTLEVEL = "CLVL";
    public const string ICON = "PICON";

    /// <summary>
    /// Every call writes to disk through PlayerPrefs.Save, so a loop of SaveFloat calls pays for
    /// one write per value.
    /// </summary>
    public static void SaveFloat(string uniqueId, string suffix, float value)
    {
        PlayerPrefs.SetFloat(uniqueId + suffix, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Player 0's mouse sensitivity is stored under the key 0MouseSensitivity; defaultValue comes
    /// back when that key has never been saved.
    /// </summary>
    public static float GetFloat(string uniqueId, string suffix, float defaultValue)
    {
        float value = defaultValue;
        value = PlayerPrefs.GetFloat(uniqueId + suffix, defaultValue);
        return value;
    }

    public static void ResetLocalSensitivities()
    {
        // Covers four local players with six values each, so a reset triggers 24 saves.
        // Sensitivities go back to 1, or 3 for joystick, and invert flags to 1.
        for (int i = 0; i < 4; ++i)
        {
            string player_index = i.ToString();
            PlayerPrefsManager.SaveFloat(player_index, PlayerPrefsManager.MOUSESENSITIVITY, 1.0f);
            PlayerPrefsManager.SaveFloat(player_index, PlayerPrefsManager.MOUSEINVERT, 1.0f);
            PlayerPrefsManager.SaveFloat(player_index, PlayerPrefsManager.JOYSTICKSENSITIVITY, 3.0f);
            PlayerPrefsManager.SaveFloat(player_index, PlayerPrefsManager.JOYSTICKINVERT, 1.0f);
            PlayerPrefsManager.SaveFloat(player_index, PlayerPrefsManager.TOUCHSENSITIVITY, 1.0f);
            PlayerPrefsManager.SaveFloat(player_index, PlayerPrefsManager.TOUCHINVERT, 1.0f);
        }
    }

    /// <summary>
    /// Good to call when UI closes.  Otherwise just call periodically.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
