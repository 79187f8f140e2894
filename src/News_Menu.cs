/*
 * Each time the menu is enabled, it copies the patch notes last stored by the web requester into
 * the title, notes text and link target, and plays the video only when a video URL is present.
 */
using LightShaft.Scripts;
using TMPro;
using UnityEngine;
using WELVEREN;

public class News_Menu : MonoBehaviour
{
    [SerializeField]
    WELVERENPatchNotesWebRequest requestor;
    [SerializeField]
    YoutubePlayer player;

    [SerializeField]
    TextMeshProUGUI patchNotes;

    [SerializeField]
    TextMeshProUGUI title;

    [SerializeField]
    OpenURL url;

    private void OnEnable()
    {
        // Notes are read on enable, so a menu opened before the request finishes shows whatever
        // receivedNotes held then.
        if (!string.IsNullOrEmpty(requestor.receivedNotes.YoutubeURL))
        {
            player.Play(requestor.receivedNotes.YoutubeURL);
        }

        patchNotes.text = requestor.receivedNotes.PatchNotes;

        title.text = requestor.receivedNotes.Title;

        url.urlToOpen = requestor.receivedNotes.PatchNotesURL;
    }
}
