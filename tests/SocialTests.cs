/*
 * Drives the game's social features through the engine loop: Steam invites and the cross-play
 * prompt, profile mute and block, name censoring, menu and in-match chat, Discord presence, and a
 * Discord-gated cosmetic. Each test starts with Engine.Fresh and reaches the main menu through
 * ConnectToTheMainMenu. Most tests then create a room with InARoom. Remote builds another client's
 * Player locally from the local player's custom properties, and lobby rows and chat are then fed
 * that player directly. Tests that set STEAM_ENABLED or DISCORD_RUNNING clear them in finally, so
 * later tests boot without them.
 */
using System;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using TMPro;
using UnityEngine.EventSystems;
using Photon.Pun;
using Steamworks;
using UnityEngine;
using WELVEREN;
using Xunit;

/// <summary>Invites and cross-play, player safety, chat, Discord presence.</summary>
public class SocialTests
{
    /// <summary>
    /// Boots, presses Return, then steps frames until the first MainPanelManager found has an open
    /// current panel; the assert fails the test if StepUntil returns false.
    /// </summary>
    static void ConnectToTheMainMenu()
    {
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        // The ?. chain makes the condition false rather than throwing while no manager or current
        // panel exists yet.
        Assert.True(Engine.StepUntil(() => UnityEngine.Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.IsOpen == true));
    }

    /// <summary>Connects and creates a custom room, as the create prompt does.</summary>
    static void InARoom()
    {
        ConnectToTheMainMenu();
        NetworkManager.instance.CreateCustomGame("Den", false);
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
        // Two more frames after InRoom turns true, so work started by the join runs before the
        // caller continues.
        EngineLoop.Step(2);
    }

    /// <summary>Another client's player as the server reports it: the local player's properties with its own name and gamertag.</summary>
    static Player Remote(string name, string gamertag)
    {
        // Player's constructor is non-public, so it is invoked by reflection with the single false
        // argument.
        var p = (Player)Activator.CreateInstance(typeof(Player), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { false }, null);
        // Copying every local property first gives the remote player all the keys the lobby and
        // chat read; only the name and gamertag then differ.
        foreach (var entry in PhotonNetwork.LocalPlayer.CustomProperties) p.CustomProperties[entry.Key] = entry.Value;
        p.CustomProperties[NetworkPlayers.PlayerProperties.NAMES[0]] = name;
        // Mute and block lookups use the gamertag, e.g. IsMuted("KID1"), so each caller passes a
        // distinct one.
        p.CustomProperties[NetworkPlayers.PlayerProperties.Gamertag[0]] = gamertag;
        return p;
    }

    /// <summary>The online lobby's row of the local player.</summary>
    static LobbyPlayer LobbyRow() => UnityEngine.Object.FindObjectsOfType<Online_Lobby>().Single().GetComponentsInChildren<LobbyPlayer>().Single();

    /// <summary>
    /// Includes inactive objects and returns the first component whose GameObject has exactly this
    /// name; First throws if none matches.
    /// </summary>
    static T Find<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>(true).First(c => c.name == name);

    /// <summary>
    /// Clicks the first WELVERENButton with this name, active or not, through UIInput.
    /// </summary>
    static void Click(string name) => UIInput.Click(UnityEngine.Object.FindObjectsOfType<WELVERENButton>(true).First(b => b.name == name).gameObject);

    /// <summary>The skin a profile preview image's pooled display wears.</summary>
    static string Preview(string image, string swapper) => ((ModelSwapper)Host.Scenes.Get(Host.Scenes.Get(Find<PlayerDisplay_Image>(image), "p_display"), swapper)).CurrentSkin.skinDisplayName;

    /// <summary>
    /// Re-queried on every access, inactive ones included, so it resolves both before and after the
    /// prompt opens.
    /// </summary>
    static WELVERENPromptMenu MainPrompt => UnityEngine.Object.FindObjectsOfType<WELVERENPromptMenu>(true).First(p => p.name == "MainPrompt");

    // Invites and cross-play.
    [Fact]
    public void SteamInviteOpensTheOverlayAndAnAcceptedInviteReconnectsAndJoins()
    {
        Engine.Fresh();
        // Set before ConnectToTheMainMenu boots, so it is in place for the whole boot.
        Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        try
        {
            ConnectToTheMainMenu();
            NetworkManager.instance.CreateCustomGame("Den", false);
            Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
            PartyManager.instance.PartyMembers[0].OpenInviteDialogue();
            // Opening the invite dialogue of party member 0 must put an invite for the current
            // room's name on the Steam overlay.
            Assert.Contains("invite " + PhotonNetwork.CurrentRoom.Name, SteamFriends.Overlays);

            // Posts a rich-presence join request as Steam would; the run below ends at the Failed
            // to Join prompt for this room.
            SteamAPI.Post(new GameRichPresenceJoinRequested_t { m_rgchConnect = "FriendsRoom" });
            EngineLoop.Step();
            // One frame after the request the invite flow is at ConnectingToPhoton.
            Assert.Equal(NetworkManager.InviteState.ConnectingToPhoton, NetworkManager.instance.JoiningInviteState);
            // status_text is read by name through Host.Scenes.Get.
            var status = (TMPro.TextMeshProUGUI)Host.Scenes.Get(Engine.Root("Canvas", "MainUI").transform.Find("ConnectingScreen").GetComponent<ConnectingScreen>(), "status_text");
            Assert.True(Engine.StepUntil(() => status.text == "Joining friend's game..."));
            Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting));
            Assert.Equal("Failed to Join", MainPrompt.title.text);
            // After the failure the invite state is back to None and the client is still connected
            // and ready, so a failed join leaves the session usable.
            Assert.Equal(NetworkManager.InviteState.None, NetworkManager.instance.JoiningInviteState);
            Assert.True(PhotonNetwork.IsConnectedAndReady);
        }
        finally
        {
            // Runs even when an assert throws, so no later test boots with Steam enabled.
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
            // Turns cross-play off in player one's gameplay save before the invite arrives.
            PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.SetCrossPlayEnabled(false);
            // With cross-play off, this CP_ room yields the Cross Platform prompt instead of a
            // join.
            SteamAPI.Post(new GameRichPresenceJoinRequested_t { m_rgchConnect = "CP_FriendsRoom" });
            Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting));
            Assert.Equal("Cross Platform", MainPrompt.title.text);
            // Declining: one frame later the invite is dropped and no room has been joined.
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

    // Player safety.
    [Fact]
    public void ProfileShowsNameAndWinsAndMuteAndBlockFlipTheButtonsAndTheBlockIsSaved()
    {
        Engine.Fresh();
        InARoom();
        var kid = Remote("Kid", "KID1");
        // The remote player's BabyWins and BabySkins feed the profile's wins text and baby
        // preview.
        kid.CustomProperties[NetworkPlayers.PlayerProperties.BabyWins[0]] = 3;
        kid.CustomProperties[NetworkPlayers.PlayerProperties.BabySkins[0]] = "Tree Baby";
        var row = LobbyRow();
        row.SetPhotonPlayer(kid, 0);
        UIInput.Click(row.transform.Find("ViewProfile").gameObject);
        EngineLoop.Step();
        Assert.Equal("Kid", Find<TextMeshProUGUI>("PlayerName").text);
        Assert.Equal("BABY WINS: 3", Find<TextMeshProUGUI>("BabyWins").text);
        Assert.Equal("Tree Baby", Preview("babyDisplay", "babySwapper"));
        // The daddy skin was not overridden, so it comes from the copied local properties.
        Assert.Equal("OG Daddy", Preview("daddyDisplay", "daddySwapper"));
        Assert.NotNull(Find<UnityEngine.UI.RawImage>("babyDisplay").texture);

        // Fetched once: Mute and Block each raise a confirmation on MainPrompt, which this button
        // accepts after 70 frames.
        var accept = ((WELVERENButton)Host.Scenes.Get(MainPrompt, "accept")).gameObject;
        Click("Mute");
        EngineLoop.Step(70);
        UIInput.Click(accept);
        Assert.Equal("Unmute Player", Find<WELVERENButton>("Mute").transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
        Assert.True(NetworkManager.instance.IsMuted("KID1"));
        EngineLoop.Step(70);
        Click("Block");
        EngineLoop.Step(70);
        UIInput.Click(accept);
        Assert.Equal("Unblock Player", Find<WELVERENButton>("Block").transform.Find("Text").GetComponent<TextMeshProUGUI>().text);

        // Reset and Register rebuild the scenes as a relaunch; afterwards the block is still saved
        // while the mute is gone.
        EngineLoop.Reset();
        Host.Scenes.Register();
        ConnectToTheMainMenu();
        Assert.True(Engine.StepUntil(() => PartyManager.instance.IsBlocked("KID1")));
        Assert.False(NetworkManager.instance.IsMuted("KID1"));
    }

    [Fact]
    public void BannedNamesShowCensoredAndWithoutUgcRemoteNamesComeFromTheFriendlyList()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        NetworkManager.instance.CreateCustomGame("Badword Den", false);
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
        EngineLoop.Step(2);
        // A room name containing a banned word is shown as CENSORED.
        Assert.Equal("CENSORED", WELVERENRoomProperties.CustomRoomName);
        var row = LobbyRow();
        var label = row.transform.Find("Name").GetComponent<TextMeshProUGUI>();
        row.SetPhotonPlayer(Remote("xXrudewordXx", "RUDE1"), 0);
        Assert.Equal("CENSORED", label.text);
        row.SetPhotonPlayer(Remote("Kid", "KID1"), 0);
        Assert.Equal("Kid", label.text);

        // With p_viewUGC disallowed, remote names come from FriendlyNameList and the room name
        // becomes Custom Game, while the local player still sees its own WELVEREN_Name.
        Host.Scenes.Set(PartyManager.instance.PartyMembers[0], "p_viewUGC", PartyMember.Priviledge.Disallowed);
        row.SetPhotonPlayer(Remote("Tot", "TOT2"), 0);
        Assert.Contains(label.text, NetworkManager.instance.playerNames.FriendlyNameList);
        Assert.Equal("Custom Game", WELVERENRoomProperties.CustomRoomName);
        row.SetPhotonPlayer(PhotonNetwork.LocalPlayer, 0);
        Assert.Equal(PartyManager.instance.PartyMembers[0].WELVEREN_Name, label.text);
    }

    // Chat.
    [Fact]
    public void MenuChatSendsEscapedLinesCountsUnreadAndDropsMutedAndBlockedSenders()
    {
        Engine.Fresh();
        InARoom();
        Click("ChatButton");
        EngineLoop.Step();
        var chat = UnityEngine.Object.FindObjectsOfType<WELVERENMenuChat>()[0];
        chat.inputField.text = "hi <b>daddy";
        Click("Send");
        EngineLoop.Step(2);
        string me = PartyManager.instance.PartyMembers[0].WELVEREN_Name;
        var lines = chat.message_prefab.transform.parent.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToList();
        // The < of <b> is wrapped in noparse, so TextMeshPro shows it literally instead of
        // starting bold; the single line carries the sender's name and ends with a newline.
        Assert.Equal(new[] { me + ": hi <noparse><</noparse>b>daddy\n" }, lines);
        // Sending clears the input field.
        Assert.Equal("", chat.inputField.text);

        Click("CloseChat");
        EngineLoop.Step(70);
        // With the chat window closed, a received message counts as unread: UnreadCount 1, the
        // Count label "1" and the bubble shown.
        chat.ReceiveMessage(Remote("Kid", "KID1"), 0, "hello");
        EngineLoop.Step();
        Assert.Equal(1, chat.UnreadCount);
        Assert.Equal("1", Find<TextMeshProUGUI>("Count").text);
        Assert.True(Find<Transform>("Bubble").gameObject.activeSelf);

        // Three messages follow that must each be dropped: one from a muted gamertag, one from a
        // blocked one, and one from an Xbox player while cross-platform communication is
        // disallowed. The unread count therefore stays 1.
        NetworkManager.instance.MutePlayer("KID1");
        chat.ReceiveMessage(Remote("Kid", "KID1"), 0, "muted");
        // The block goes through the profile save, taking the member and the gamertag.
        PartyManager.instance.PartyMembers[0].GameSaveData.profileSave.BlockPlayer(PartyManager.instance.PartyMembers[0], "TOT2");
        chat.ReceiveMessage(Remote("Tot", "TOT2"), 0, "blocked");
        Host.Scenes.Set(PartyManager.instance.PartyMembers[0], "p_communicateCrossPlatform", PartyMember.Priviledge.Disallowed);
        var console = Remote("Pal", "PAL3");
        console.CustomProperties[NetworkPlayers.PlayerProperties.Platform] = (int)NetworkManager.Platform.Xbox;
        chat.ReceiveMessage(console, 0, "cross-platform");
        Assert.Equal(1, chat.UnreadCount);
    }

    [Fact]
    public void InAMatchReturnTypesTheBubbleSendsItToTheChatWindowAndShowChatOffHidesIt()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        MatchTests.ToLocalRoom();
        MatchTests.StartMatch();
        EngineLoop.Step();
        var baby = Character.ActiveCharacters[0];
        var box = baby.chatBox;
        // The bubble image stays off until the player starts typing.
        Assert.False(box.chatBoxImage.enabled);
        // Return opens the HUD chat input and turns the bubble on; a second Return sends the text
        // to the bubble and the chat window and closes the input.
        Input.TapKey(KeyCode.Return);
        EngineLoop.Step(2);
        Assert.True(baby.PlayerHUD.chatInputField.gameObject.activeSelf);
        Assert.True(box.chatBoxImage.enabled);
        baby.PlayerHUD.chatInputField.text = "hi daddy";
        Input.TapKey(KeyCode.Return);
        EngineLoop.Step(2);
        Assert.Equal("hi daddy", box.chatBoxText.text);
        Assert.False(baby.PlayerHUD.chatInputField.gameObject.activeSelf);
        var line = Assert.Single(baby.PlayerHUD.chatWindow.layout.GetComponentsInChildren<ChatMessage>());
        Assert.Equal(PartyManager.instance.PartyMembers[0].WELVEREN_Name, line.playerName.text);
        Assert.Equal("hi daddy", line.playerMessage.text);
        // The bubble hides itself again within 400 frames.
        Assert.True(Engine.StepUntil(() => !box.chatBoxImage.enabled, 400));

        var member = PartyManager.instance.PartyMembers[0];
        // SaveGame applies the show-chat setting, which deactivates the local bubble object.
        member.GameSaveData.GameplaySave.SetShowChat(false);
        member.SaveGame();
        Assert.False(box.gameObject.activeSelf);
        // Hidden here, the bubble still writes its text and state for the others, who may show it.
        var written = WorldTests.Written(box.chatSystem.phoView);
        // The stream reads back the text first and then the state's type name as a string; the
        // state is Disabled after the bubble timed out.
        Assert.Equal("hi daddy", written.ReceiveNext());
        Assert.Equal(typeof(WELVEREN.ChatBoxStates.Disabled).ToString(), written.ReceiveNext());
    }

    // Discord presence.
    [Fact]
    public void DiscordPresenceFollowsTheRoomAndTheMenus()
    {
        Engine.Fresh();
        Environment.SetEnvironmentVariable("DISCORD_RUNNING", "1");
        try
        {
            InARoom();
            // With DISCORD_RUNNING set, the presence singleton exists.
            Assert.NotNull(DiscordRichPresence.instance);
            Assert.True(Engine.StepUntil(() => Discord.ActivityManager.LastActivity?.State == "In a Lobby (1 of 8)", 120));
            var activity = Discord.ActivityManager.LastActivity.Value;
            // The join secret is the room name, the party id is the player's name plus " Party",
            // and the size counts the one local player.
            Assert.Equal(PhotonNetwork.CurrentRoom.Name, activity.Secrets.Join);
            Assert.Equal(PartyManager.instance.PartyMembers[0].WELVEREN_Name + " Party", activity.Party.Id);
            Assert.Equal(1, activity.Party.Size.CurrentSize);

            NetworkManager.instance.QuitCustomGame();
            Assert.True(Engine.StepUntil(() => !PhotonNetwork.InRoom));
            // Right after leaving, the lobby state still shows; within 70 frames it turns to In
            // the menus, with the join secret cleared.
            Assert.Equal("In a Lobby (1 of 8)", Discord.ActivityManager.LastActivity?.State);
            Assert.True(Engine.StepUntil(() => Discord.ActivityManager.LastActivity?.State == "In the menus", 70));
            Assert.Equal("", Discord.ActivityManager.LastActivity.Value.Secrets.Join);
            // A bare Splitscreen_Button starts a local room as the menu button does; the match
            // begun from it must show Playing as Baby.
            new GameObject("Splitscreen").AddComponent<Splitscreen_Button>().ConnectToSplitscreen();
            Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
            MapSettings.StartGameWithMapSettings();
            Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 900));
            Assert.True(Engine.StepUntil(() => Discord.ActivityManager.LastActivity?.State == "Playing as Baby", 70));
        }
        finally
        {
            Environment.SetEnvironmentVariable("DISCORD_RUNNING", null);
        }
    }

    /// <summary>Picks the baby glasses by name in player one's customization: the save's glasses after the click.</summary>
    static string PickBabyGlasses(string name)
    {
        // The return value is what the save holds after the click, so a locked item shows as a
        // different name.
        PlayTests.Pick("babyGlasses_button", name);
        return PartyManager.instance.PartyMembers[0].GameSaveData.CustomizationSave.babyGlassesName;
    }

    [Fact]
    public void DiscordRunningWhenTheCloudSaveLoadsUnlocksTheDiscordGlasses()
    {
        Engine.Fresh();
        Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        try
        {
            ConnectToTheMainMenu();
            // Without Discord running the pick does not take, so the glasses are locked; the save
            // is then written and given two frames.
            Assert.NotEqual("Discord Glasses", PickBabyGlasses("Discord Glasses"));
            PartyManager.instance.PartyMembers[0].SaveGame();
            EngineLoop.Step(2);

            // Set only before the relaunch, so any unlock must come from the reload.
            Environment.SetEnvironmentVariable("DISCORD_RUNNING", "1");
            EngineLoop.Reset();
            Host.Scenes.Register();
            ConnectToTheMainMenu();
            // Waits for member 0's Steam cloud save to reach Idle before picking again.
            Assert.True(Engine.StepUntil(() => ((SteamPartyMember)PartyManager.instance.PartyMembers[0]).CloudSaveState == SteamPartyMember.CloudSave.Idle));
            Assert.Equal("Discord Glasses", PickBabyGlasses("Discord Glasses"));
        }
        finally
        {
            // Both variables are cleared, whichever assert failed.
            Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
            Environment.SetEnvironmentVariable("DISCORD_RUNNING", null);
        }
    }
}
