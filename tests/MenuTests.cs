using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The main menus' jobs (5: patch notes, 15: name censoring).</summary>
public class MenuTests
{
    [Fact]
    public void PatchNotesFromTheServerShowInTheNewsMenu()
    {
        Engine.Fresh();
        string file = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, "{\"status\":1,\"YoutubeURL\":\"\",\"PatchNotesURL\":\"https://x.example/n\",\"Title\":\"Patch 9\",\"PatchNotes\":\"- fixed\"}");
        using var server = new PatchNotesServer(file);
        using var stop = new CancellationTokenSource();
        var serving = server.Serve(stop.Token);
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "https://patchnotes-host.example=" + server.Url);
        try
        {
            Engine.Boot();
            var request = UnityEngine.Object.FindObjectsOfType<WELVERENPatchNotesWebRequest>()[0];
            Assert.True(Engine.StepUntil(() => request.receivedNotes != null && request.receivedNotes.Title == "Patch 9"));
            Assert.Equal(WELVERENPatchNotes.GameStatus.Warning, request.receivedNotes.status);

            var news = UnityEngine.Object.FindObjectsOfType<News_Menu>(true)[0].gameObject;
            news.SetActive(true);
            Assert.Equal("Patch 9", news.transform.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("- fixed", news.transform.Find("PatchNotes").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("https://x.example/n", news.GetComponentInChildren<OpenURL>().urlToOpen);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", null);
            stop.Cancel();
            File.Delete(file);
        }
    }

    [Fact]
    public void UnreachablePatchNotesServerLeavesTheNotesAsTheyWere()
    {
        Engine.Fresh();
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "https://patchnotes-host.example=http://127.0.0.1:9");
        try
        {
            bool logged = false;
            Application.logMessageReceived += (text, stack, type) => logged |= type == LogType.Error && text.Contains("patchnotes: Error");
            Engine.Boot();
            var request = UnityEngine.Object.FindObjectsOfType<WELVERENPatchNotesWebRequest>()[0];
            Assert.True(Engine.StepUntil(() => logged));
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
        Assert.True(ForbiddenTermsChecker.instance.CensorWord("Big_BadWord99", out string censored));
        Assert.Equal("CENSORED", censored);
        Assert.False(ForbiddenTermsChecker.instance.CensorWord("Friendly Baby", out string kept));
        Assert.Equal("Friendly Baby", kept);
    }
}
