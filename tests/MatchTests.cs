using System.Linq;
using Photon.Pun;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using WELVEREN;
using Xunit;

/// <summary>A local match, lobby to game over (jobs 6, 26, 25, 33).</summary>
public class MatchTests
{
    /// <summary>Boots, connects from the title screen and waits for the play menu.</summary>
    static void ToPlayMenu(System.Action beforeBoot = null)
    {
        Engine.Fresh();
        beforeBoot?.Invoke();
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.name == "Play"));
    }

    /// <summary>The splitscreen button: offline, into the local room.</summary>
    internal static void ToLocalRoom()
    {
        new GameObject("Splitscreen").AddComponent<Splitscreen_Button>().ConnectToSplitscreen();
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
    }

    /// <summary>The lobby's countdown ends: the map loads and the mode begins.</summary>
    internal static void StartMatch()
    {
        MapSettings.StartGameWithMapSettings();
        Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 900));
    }

    [Fact]
    public void HeldTriggersAddAPadPlayerAndSplitscreenOpensALocalRoom()
    {
        Joystick pad = null;
        ToPlayMenu(() => pad = ReInput.ConnectJoystick());
        pad.Press("Left Trigger", true);
        pad.Press("Right Trigger", true);
        EngineLoop.Step(30);
        Assert.Equal(1, PartyManager.PartySize);
        Assert.True(Engine.StepUntil(() => PartyManager.PartySize == 2, 60));
        pad.Release("Left Trigger");
        pad.Release("Right Trigger");

        ToLocalRoom();
        Assert.True(PhotonNetwork.OfflineMode);
        Assert.Equal(NetworkManager.RoomType.Local, (NetworkManager.RoomType)(int)PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.TYPE]);
        Assert.Equal(4, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Equal("Player's Game", PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.NAME]);
    }

    [Fact]
    public void StartingTheMatchLoadsTheHouseAndSpawnsTheBabyAtACrib()
    {
        ToPlayMenu();
        ToLocalRoom();
        StartMatch();
        Assert.Equal(GameManager.GameState.InGame, GameManager.instance.State);
        Assert.Equal("TheHouse_Scene", SceneManager.GetActiveScene().name);
        Assert.IsType<Classic_Gamemode>(GameMode.instance);
        EngineLoop.Step();
        var baby = Assert.Single(Character.ActiveCharacters);
        Assert.IsType<Baby>(baby);
        var crib = Assert.Single(Object.FindObjectsOfType<CribSpawn>());
        Assert.Equal(crib.spawnPosition.position, baby.transform.position);
        Assert.Equal(0, baby.Team);
        Assert.NotNull(baby.PlayerHUD);
    }

    [Fact]
    public void ClassicTimeOutGivesTheDaddiesTheRoundAndReturnsToTheSplitscreenMenu()
    {
        ToPlayMenu();
        ToLocalRoom();
        StartMatch();
        EngineLoop.Step();
        var hud = Character.ActiveCharacters[0].PlayerHUD;
        GameMode.instance.GamemodeTimer = 5 * 60f;
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        Assert.Equal(GameManager.GameState.GameOver, GameManager.instance.State);
        EngineLoop.Step(30);
        Assert.True(Engine.StepUntil(() => hud.smallMessageText.textBox.text == "You Lose.", 300));
        Assert.Equal("Game Over", hud.bigMessageText.textBox.text);
        Assert.True(Engine.StepUntil(() => GameManager.instance.State == GameManager.GameState.Menus, 600));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManager.LoadMenuContext.ReturnToSplitscreen, GameManager.instance.LoadMenu_Context);
        Assert.Equal(0, PartyManager.instance.PartyMembers[0].GameSaveData.profileSave.GetStatValue(ProfileSave.StatId.Baby_Wins));
    }
}
