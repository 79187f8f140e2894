/*
 * At Start, fetches a page over HTTP, logs the outcome, and loads a JSON object found between two
 * marker strings into receivedNotes. The coroutine cuts out the text between the markers, then
 * trims it from the first '{' through the first '}' after it and parses it with JsonUtility. If
 * either marker or the opening brace is missing, it stops early and leaves receivedNotes
 * unchanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using static UnityEngine.Networking.UnityWebRequest;

public class WELVERENPatchNotesWebRequest : MonoBehaviour
{
    public WELVERENPatchNotes receivedNotes;

    private void Start()
    {
        StartCoroutine(GetRequest("https://patchnotes-host.example/patchnotes"));
    }

    IEnumerator GetRequest(string uri)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(uri);

        webRequest.SetRequestHeader("Content-type", "application/json");

        yield return webRequest.SendWebRequest();

        // The last path segment labels the log lines.
        string[] pages = uri.Split('/');
        int page = pages.Length - 1;

        switch (webRequest.result)
        {
            case Result.ConnectionError:
            case Result.DataProcessingError:
                Debug.LogError(pages[page] + ": Error: " + webRequest.error);
                break;
            case Result.ProtocolError:
                Debug.LogError(pages[page] + ": HTTP Error: " + webRequest.error);
                break;
            case Result.Success:
                Debug.Log(pages[page] + ":\n GOT PATCH NOTES: " + webRequest.downloadHandler.text);
                break;
        }

        // 15 is the start marker's length, so start points just past the marker; a missing marker
        // gives IndexOf -1 and start 14.
        int start = webRequest.downloadHandler.text.IndexOf("DADDYNOTESSTART") + 15;
        int end = webRequest.downloadHandler.text.IndexOf("DADDYNOTESEND");

        // This rejects a missing start marker, and an end marker missing or placed before the
        // start.
        if (start < 15 || end < start)
        {
            yield break;
        }

        string myString = webRequest.downloadHandler.text.Substring(start, end - start);

        if (myString.IndexOf('{') < 0)
        {
            yield break;
        }

        myString = myString.Substring(myString.IndexOf('{'));
        myString = myString.Substring(0, myString.IndexOf('}') + 1);

        Debug.Log(myString);

        receivedNotes = JsonUtility.FromJson<WELVERENPatchNotes>(myString);
    }
}
