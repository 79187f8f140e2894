/*
 * Fills the text field from the saved DevRoomCode preference at start when SavedDevCode is set.
 * SaveDevRoomCode writes that key, which DevRoomHelper reads when it wakes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class InputFieldPlayerPref : MonoBehaviour
{
    public TMP_InputField inputField;
    public bool SavedDevCode = true;

    public InputField devcode;

    // Start is called before the first frame update
    void Start()
    {
        if (SavedDevCode)
        {
            inputField.text = PlayerPrefs.GetString("DevRoomCode");
        }
    }

    public void SaveDevRoomCode(string s)
    {
        SavedDevCode = true;
        PlayerPrefs.SetString("DevRoomCode", s);
    }
}
