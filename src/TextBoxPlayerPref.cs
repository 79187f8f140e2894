/*
 * Loads a saved float into a text box on enable, keyed by the platform player id. On disable it
 * parses the text and saves it if it differs from the value read at enable.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class TextBoxPlayerPref : MonoBehaviour
{
    public float defaultValue = 0.5f;
    public Text myText;
    public string PlayerPref;
    private float prevValue;
    private float curValue;

    private void OnEnable()
    {
        if (PlatformHandler.instance != null)
        {
            myText.text = PlayerPrefsManager.GetFloat(PlatformHandler.instance.GetUniquePlayerId(), PlayerPref, defaultValue).ToString();
        }
        // Without a platform handler, the existing text must still parse as a float.
        prevValue = float.Parse(myText.text);
    }

    private void OnDisable()
    {
        curValue = float.Parse(myText.text);
        SavePlayerPref();
    }

    private void SavePlayerPref()
    {
        if (curValue != prevValue)
        {
            PlayerPrefsManager.SaveFloat(PlatformHandler.instance.GetUniquePlayerId(), PlayerPref, float.Parse(myText.text));
        }
    }
}
