/*
 * Asset that turns a block of text typed in the Inspector into an array of trimmed lines when its
 * context-menu command is run.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Forbidden Words", menuName = "Scriptables/BannedWordsList")]
public class BannedWordsList : ScriptableObject
{

    [TextArea]
    public string CreationString;
    public string[] BannedWords;

    [ContextMenu("Initialize List")]
    public void Initialize()
    {
        BannedWords = CreationString.Split('\n');

        for (int i = 0; i < BannedWords.Length; i++)
        {
            // Splitting is on '\n' only, so Trim also strips the carriage return that Windows line
            // endings leave at each entry's end.
            BannedWords[i] = BannedWords[i].Trim();
        }

        CreationString = string.Empty;
        Debug.Log("Succesfully created list.");
    }
}
