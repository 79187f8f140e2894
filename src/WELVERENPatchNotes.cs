/*
 * Patch-notes record that the web requester fills from JSON and the news menu reads.
 */
using UnityEngine;

[System.Serializable]
public class WELVERENPatchNotes
{
    public enum GameStatus
    {
        Healthy,
        Warning,
        Error
    }

    public GameStatus status;

    public string YoutubeURL;
    public string PatchNotesURL;

    public string Title;

    [TextArea(25, 50)]
    public string PatchNotes;
}
