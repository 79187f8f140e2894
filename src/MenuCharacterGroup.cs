/*
 * Refreshes every MenuCharacter beneath this object when asked.
 */
using UnityEngine;

public class MenuCharacterGroup : MonoBehaviour
{
    MenuCharacter[] menuCharacters;

    void Start()
    {
        menuCharacters = GetComponentsInChildren<MenuCharacter>();
    }

    public void RefreshMenuCharacters()
    {
        // Searching the children again picks up characters added after Start and works even before
        // Start has run.
        menuCharacters = GetComponentsInChildren<MenuCharacter>();
        for (int i = 0; i < menuCharacters.Length; i++)
        {
            menuCharacters[i].RefreshMenuCharacter();
        }
    }

}
