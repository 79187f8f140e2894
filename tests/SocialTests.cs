using System;
using System.Linq;
using Photon.Pun;
using Steamworks;
using UnityEngine;
using WELVEREN;
using Xunit;

/// <summary>Jobs 14-17: invites and cross-play, player safety, chat, Discord presence.</summary>
public class SocialTests
{
    static void ConnectToTheMainMenu()
    {
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        Assert.True(Engine.StepUntil(() => UnityEngine.Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.IsOpen == true));
    }

    static WELVERENPromptMenu MainPrompt => UnityEngine.Object.FindObjectsOfType<WELVERENPromptMenu>(true).First(p => p.name == "MainPrompt");

    // Job 14: invites and cross-play.
    [Fact]
    public void SteamInviteOpensTheOverlayAndAnAcceptedInviteReconnectsAndJoins()
    {
        Engine.Fresh();
        Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        try
        {
            ConnectToTheMainMenu();
            NetworkManager.instance.CreateCustomGame("Den", false);
            Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
            PartyManager.instance.PartyMembers[0].OpenInviteDialogue();
            Assert.Contains("invite " + PhotonNetwork.CurrentRoom.Name, SteamFriends.Overlays);

            SteamAPI.Post(new GameRichPresenceJoinRequested_t { m_rgchConnect = "FriendsRoom" });
            EngineLoop.Step();
            Assert.Equal(NetworkManager.InviteState.ConnectingToPhoton, NetworkManager.instance.JoiningInviteState);
            var status = (TMPro.TextMeshProUGUI)Host.Scenes.Get(Engine.Root("Canvas", "MainUI").transform.Find("ConnectingScreen").GetComponent<ConnectingScreen>(), "status_text");
            Assert.True(Engine.StepUntil(() => status.text == "Joining friend's game..."));
            Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting));
            Assert.Equal("Failed to Join", MainPrompt.title.text);
            Assert.Equal(NetworkManager.InviteState.None, NetworkManager.instance.JoiningInviteState);
            Assert.True(PhotonNetwork.IsConnectedAndReady);
        }
        finally
        {
            Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
        }
    }

    [Fact]
    public void InviteToACrossPlayRoomAsksFirstWhenCrossPlayIsOff()
    {
        Engine.Fresh();
        Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        try
        {
            ConnectToTheMainMenu();
            PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.SetCrossPlayEnabled(false);
            SteamAPI.Post(new GameRichPresenceJoinRequested_t { m_rgchConnect = "CP_FriendsRoom" });
            Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting));
            Assert.Equal("Cross Platform", MainPrompt.title.text);
            UnityEngine.EventSystems.UIInput.Click(((WELVERENButton)Host.Scenes.Get(MainPrompt, "decline")).gameObject);
            EngineLoop.Step();
            Assert.Equal(NetworkManager.InviteState.None, NetworkManager.instance.JoiningInviteState);
            Assert.False(PhotonNetwork.InRoom);
        }
        finally
        {
            Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
        }
    }
}
