/*
 * Drives the game from the logo scene through the title screen into the online menus. The tests
 * check scene loading, that the managers exist only once, the saved music choice, and connection
 * progress or timeout. Each test begins with Engine.Fresh and Engine.Boot, then feeds keys and
 * clicks through Input and UIInput and advances frames with EngineLoop.Step or Engine.StepUntil.
 * Sound checks read the event names AkSoundEngine recorded.
 */
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using WELVEREN;
using Xunit;

/// <summary>The boot sequence, the title screen and the connection.</summary>
public class BootTests
{
    [Fact]
    public void LogoLoadsTheMenusAndTheHouseAndSpawnsTheManagersOnce()
    {
        Engine.Fresh();
        Engine.Boot();
        Assert.Equal("TheHouse_Scene", SceneManager.GetActiveScene().name);
        Assert.True(SceneManager.GetSceneByName("MainUI").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Logo").isLoaded);
        Assert.Equal(GameManager.GameState.Menus, GameManager.instance.State);
        Assert.Single(Object.FindObjectsOfType<GameManager>());

        // Two more spawners are added after boot, each given the boot's managers. The two steps
        // let them run, and the counts of one GameManager and one NetworkManager that follow show
        // that a second spawn adds no copies.
        new GameObject("LateSpawner").AddComponent<ManagersSpawner>().managers = Host.Boot.Managers;
        new GameObject("LateSpawner2").AddComponent<SpawnManagers>().managers = Host.Boot.Managers;
        EngineLoop.Step(2);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Single(Object.FindObjectsOfType<NetworkManager>());
    }

    [Fact]
    public void ClassicMusicSavedInTheAudioMenuPlaysAtTheNextStart()
    {
        Engine.Fresh();
        Engine.Boot();
        Assert.Contains(AkSoundEngine.Posted, p => p.Name == StaticStrings.mainMenuMusic_Start);
        Assert.DoesNotContain(AkSoundEngine.Posted, p => p.Name == "Play_ClassicTheme");
        UIInput.Click(MatchTests.Find("AudioButton"));
        EngineLoop.Step();
        var menu = Object.FindObjectsOfType<Audio_Menu>().Single();
        UIInput.Click(((WELVERENToggle)Host.Scenes.Get(menu, "classicMusic_toggle")).gameObject);
        UIInput.Click(menu.transform.Find("Save").gameObject);

        // Reset fires OnReset, which empties AkSoundEngine.Posted, so only the second boot's
        // events are checked. Engine.Fresh is not called again, so the data path and the save
        // written by the Save click stay in place for that boot to read.
        EngineLoop.Reset();
        Host.Scenes.Register();
        Engine.Boot();
        Assert.Contains(AkSoundEngine.Posted, p => p.Name == "Play_ClassicTheme");
    }

    [Fact]
    public void KeyOnTheTitleScreenAuthenticatesConnectsAndOpensThePlayMenu()
    {
        Engine.Fresh();
        Engine.Boot();
        // The true argument includes inactive objects. The name and parent filter picks the title
        // screen's status among any other ConnectingScreen.
        var status = Object.FindObjectsOfType<ConnectingScreen>(true).First(c => c.name == "ConnectingScreen" && c.transform.parent.name == "SplashScreen");
        var text = (TextMeshProUGUI)Host.Scenes.Get(status, "status_text");
        Input.TapKey(KeyCode.Return);
        EngineLoop.Step();
        Assert.Equal("Authenticating players...", text.text);
        Assert.Contains(AkSoundEngine.Posted, p => p.Name == "Splashscreen_Start_Game");
        Assert.True(Engine.StepUntil(() => NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected));
        // Once connected, the status has moved past the first message but still ends in an
        // ellipsis.
        Assert.EndsWith("...", text.text);
        Assert.NotEqual("Authenticating players...", text.text);
        Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.name == "Play"));
        Assert.True(PhotonNetwork.IsConnectedAndReady);
        Assert.Equal(1, PartyManager.PartySize);
    }

    [Fact]
    public void NoAnswerFromTheServerEndsInTheTimeoutPrompt()
    {
        Engine.Fresh();
        Engine.Boot();
        // With Photon's message queue stopped, incoming server messages are not dispatched, so the
        // connection cannot complete. Within 600 frames the prompt opens with the Timeout title.
        PhotonNetwork.IsMessageQueueRunning = false;
        Input.TapKey(KeyCode.Return);
        Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting, 600));
        var prompt = Object.FindObjectsOfType<WELVERENPromptMenu>().First(p => p.name == "MainPrompt");
        Assert.Equal("Timeout", prompt.title.text);
        Assert.NotEqual(NetworkManager.ConnectingStatus.Connected, NetworkManager.instance.Status);
    }
}
