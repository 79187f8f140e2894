/*
 * Prompt menu that adds only an input field for a game name.
 */
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class SaveGamemodePrompt : WELVERENPromptMenu
    {
        public TMP_InputField gameName;
    } 
}
