/*
 * Checks the news menu fed by patch notes from a local server, the unread server message, what
 * happens when that server cannot be reached, and name censoring. Notes writes JSON to a temporary
 * file, serves it with PatchNotesServer, and sets UNITY_WEB_REDIRECT to send the patch-notes host
 * to that server. OpenTheNews boots, waits for the notes, connects to the main menu and turns to
 * the news page. Tests that set the redirect clear it when they finish, because environment
 * variables are shared by the whole process.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVEREN;
using Xunit;

/// <summary>The main menus' jobs (5: patch notes, news and server message, 15: name censoring).</summary>
public class MenuTests
{
    /// <summary>The patch-notes replacement server serving these notes, with the game pointed at it, until disposed.</summary>
    sealed class Notes : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps the notes files of different tests apart in the
        /// shared temporary folder.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N") + ".json");
        readonly PatchNotesServer server;
        readonly CancellationTokenSource stop = new CancellationTokenSource();

        public Notes(string json)
        {
            File.WriteAllText(file, json);
            server = new PatchNotesServer(file);
            // The Serve task is discarded rather than awaited, so the constructor returns at once
            // while serving goes on; Dispose cancels it through the token.
            _ = server.Serve(stop.Token);
            // The value is in host=url form and maps the patch-notes host to this server's Url.
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "https://patchnotes-host.example=" + server.Url);
        }

        /// <summary>
        /// The redirect is cleared first, so no later request goes to a server that is shutting
        /// down. The server is then cancelled and disposed, and the file deleted.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", null);
            stop.Cancel();
            server.Dispose();
            File.Delete(file);
        }
    }

    /// <summary>
    /// With status 1 the game reads the notes as GameStatus.Warning, as OpenTheNews asserts. Title
    /// and PatchNotes are the texts the news menu shows, and PatchNotes is also what the profile
    /// stores as the server message.
    /// </summary>
    const string Patch9 = "{\"status\":1,\"YoutubeURL\":\"\",\"PatchNotesURL\":\"https://x.example/n\",\"Title\":\"Patch 9\",\"PatchNotes\":\"- fixed\"}";

    /// <summary>Once the notes are in, on the main menu the page key (E) turns to the news.</summary>
    static GameObject OpenTheNews()
    {
        Engine.Boot();
        var request = UnityEngine.Object.FindObjectsOfType<WELVERENPatchNotesWebRequest>()[0];
        // The request object exists from boot, but the notes arrive over HTTP, so StepUntil's
        // short sleeps give it real time. Waiting for the Title Patch 9 shows that these notes
        // have arrived, not an empty default.
        Assert.True(Engine.StepUntil(() => request.receivedNotes != null && request.receivedNotes.Title == "Patch 9"));
        Assert.Equal(WELVERENPatchNotes.GameStatus.Warning, request.receivedNotes.status);
        ShellTests.ConnectToTheMainMenu();
        Input.TapKey(KeyCode.E);
        EngineLoop.Step(2);
        var news = UnityEngine.Object.FindObjectsOfType<News_Menu>(true)[0].gameObject;
        Assert.True(news.GetComponent<WELVERENMenu>().IsOpen);
        return news;
    }

    [Fact]
    public void PatchNotesFromTheServerShowInTheNewsMenuAndItsButtonOpensTheFullNotes()
    {
        Engine.Fresh();
        using var notes = new Notes(Patch9);
        var news = OpenTheNews();
        Assert.Equal("Patch 9", news.transform.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("- fixed", news.transform.Find("PatchNotes").GetComponent<TMPro.TextMeshProUGUI>().text);
        string opened = null;
        // The button's effect is seen in its log line: OpenURL: followed by the PatchNotesURL from
        // the JSON.
        Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("OpenURL: ")) opened = text; };
        UIInput.Click(news.transform.Find("PatchNotesButton").gameObject);
        Assert.Equal("OpenURL: https://x.example/n", opened);
    }

    [Fact]
    public void ReadingTheServerMessageClearsItsUnreadMarkInTheProfile()
    {
        Engine.Fresh();
        using var notes = new Notes(Patch9);
        var news = OpenTheNews();
        var unread = news.transform.Find("MessageButton/Unread").gameObject;
        Assert.True(unread.activeSelf);
        UIInput.Click(news.transform.Find("MessageButton").gameObject);
        // After 30 frames the unread mark is hidden and the first member's profile holds the notes
        // text as LastServerMessage. The animator's Playtime parameter has also risen above zero.
        EngineLoop.Step(30);
        Assert.False(unread.activeSelf);
        Assert.Equal("- fixed", PartyManager.instance.PartyMembers[0].GameSaveData.profileSave.LastServerMessage);
        Assert.True(news.GetComponentInChildren<Animator>().GetFloat("Playtime") > 0);
    }

    [Fact]
    public void UnreachablePatchNotesServerLeavesTheNotesAsTheyWere()
    {
        Engine.Fresh();
        // Points the patch-notes host at local port 9, where the test expects the request to fail
        // with an error log.
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "https://patchnotes-host.example=http://127.0.0.1:9");
        try
        {
            bool logged = false;
            // Only an Error-type log that contains patchnotes: Error counts, and |= keeps the flag
            // set once it has been seen.
            Application.logMessageReceived += (text, stack, type) => logged |= type == LogType.Error && text.Contains("patchnotes: Error");
            Engine.Boot();
            var request = UnityEngine.Object.FindObjectsOfType<WELVERENPatchNotesWebRequest>()[0];
            Assert.True(Engine.StepUntil(() => logged));
            // The notes stay as they were before any answer, with an empty Title.
            Assert.Equal("", request.receivedNotes.Title);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", null);
        }
    }

    [Fact]
    public void BannedWordsAreCensoredWholeAndCleanNamesPass()
    {
        Engine.Fresh();
        Engine.Boot();
        // A banned word inside a name, even with underscores and digits around it, turns the whole
        // name into CENSORED and returns true. A clean name returns false and comes back
        // unchanged.
        Assert.True(ForbiddenTermsChecker.instance.CensorWord("Big_BadWord99", out string censored));
        Assert.Equal("CENSORED", censored);
        Assert.False(ForbiddenTermsChecker.instance.CensorWord("Friendly Baby", out string kept));
        Assert.Equal("Friendly Baby", kept);
    }
}
