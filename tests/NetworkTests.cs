/*
 * Drives the online menus through the real Photon flow: picking a region, losing and regaining a
 * connection, quick play, and custom games and their lobby. `Online` boots, connects from the
 * title screen and returns the test's data folder. `CreateCustomGame` builds on it to put the
 * local player alone in a new custom room. The helpers find objects by name across every loaded
 * object, inactive ones included, and read Photon's room properties and the matchmaking state
 * through static instances. Several tests count frames against host settings, so the number of
 * frames they wait follows those values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using WELVEREN;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Region and counters, matchmaking, custom games, the online lobby.</summary>
public class NetworkTests
{
    /// <summary>Starts the program and connects from the title screen, until the play menu is open.</summary>
    internal static string Online()
    {
        // The data folder path is returned so a test can read the save file written under it.
        string data = Engine.Fresh();
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        // Besides the open play menu, the network status must reach `Connected`, since the online
        // tests use the connection straight away.
        Assert.True(Engine.StepUntil(() => NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected && Panel() == "Play" && Find("Play").GetComponent<WELVERENMenu>().IsOpen));
        EngineLoop.Step(2);
        return data;
    }

    static string Panel() => Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>(true).First().CurrentPanel?.name;

    static GameObject Find(string name, Component under = null) =>
        (under == null ? Object.FindObjectsOfType<Transform>(true) : under.GetComponentsInChildren<Transform>(true)).First(t => t.name == name).gameObject;

    /// <summary>
    /// First component of that type among all loaded objects, inactive ones included; throws if
    /// there is none.
    /// </summary>
    static T Find<T>() where T : Component => Object.FindObjectsOfType<T>(true).First();

    static string Text(string name, Component under) => Find(name, under).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// The shared prompt is found by its object name, because other prompt menus exist alongside
    /// it.
    /// </summary>
    internal static WELVERENPromptMenu MainPrompt => Object.FindObjectsOfType<WELVERENPromptMenu>(true).First(p => p.name == "MainPrompt");

    /// <summary>From the play menu: the custom games button, then the list's create button, a name, the code switch on, accept; until in the room.</summary>
    internal static void CreateCustomGame(string name)
    {
        UIInput.Click(Find("CustomGames"));
        Assert.True(Engine.StepUntil(() => Panel() == "CustomLobbies" && Find<CustomLobbies_Menu>().isActiveAndEnabled));
        UIInput.Click(Find("Create", Find<CustomLobbies_Menu>()));
        EngineLoop.Step();
        var prompt = Find<CreateCustomGamePrompt>();
        Find("GameName", prompt).GetComponent<TMP_InputField>().text = name;
        // The code switch is clicked once, from its default state, before Accept.
        UIInput.Click(Find("RequireRoomCode", prompt));
        UIInput.Click(Find("Accept", prompt));
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom && Panel() == "CustomGame" && Find<Online_Lobby>().isActiveAndEnabled));
        EngineLoop.Step(2);
    }

    [Fact]
    public void RegionPickerReconnectsThereAndTheCountersShow()
    {
        string data = Online();
        var region = Find<ChangeRegion>();
        // With only this player connected, the online counter reads 1.
        Assert.Equal("1", Text("Count", Find<ShowPlayersOnline>()));
        Assert.Equal("Region: Us East", Find("Label", region).GetComponentInChildren<TextMeshProUGUI>().text);

        UIInput.Click(Find("Label", region));
        EngineLoop.Step();
        Assert.Equal(new[] { "US East", "Europe", "Asia" }, region.GetComponentsInChildren<RegionButton>().Select(b => Text("Text", b)));
        // Region buttons are matched by region code, not by label, so the test does not rest on
        // their order.
        UIInput.Click(region.GetComponentsInChildren<RegionButton>().First(b => b.RegionCode == "eu").gameObject);
        // The status must pass through `ChangingRegion` before returning to `Connected`, which
        // shows a real reconnect took place.
        Assert.True(Engine.StepUntil(() => NetworkManager.instance.Status == NetworkManager.ConnectingStatus.ChangingRegion));
        Assert.True(Engine.StepUntil(() => NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected));
        EngineLoop.Step();
        Assert.Equal("eu", PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion);
        Assert.Equal("Region: Europe", Find("Label", region).GetComponentInChildren<TextMeshProUGUI>().text);
        var member = PartyManager.instance.PartyMembers[0];
        // The chosen region has to be written to the party member's save file, named by its save
        // id under the data folder's Saves directory.
        Assert.Contains("\"eu\"", File.ReadAllText(Path.Combine(data, "Saves", member.SaveId + ".txt")));
    }

    [Fact]
    public void ALostConnectionShowsOfflineAndAnOnlineButtonReconnectsInsteadOfStarting()
    {
        Online();
        var status = Find<ConnectionStatus>();
        Assert.Equal("<color=green>ONLINE</color>", Text("Status", status));
        Assert.Equal("", Find<ConnectionManager>().connectionState.text);
        PhotonNetwork.Disconnect();
        Assert.True(Engine.StepUntil(() => Text("Status", status) == "<color=red>OFFLINE</color>"));
        // After the drop the quick play button is disabled, yet the click below must still
        // reconnect, leave the panel on Play and not start matchmaking.
        Assert.True(Find("Reconnect", status).GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.False(Find("QuickPlay").GetComponent<UnityEngine.UI.Button>().interactable);

        UIInput.Click(Find("QuickPlay"));
        Assert.True(Engine.StepUntil(() => Text("Status", status) == "<color=green>ONLINE</color>"));
        Assert.Equal("Play", Panel());
    }

    [Fact]
    public void BackOnThePlayMenuALostConnectionShowsTheFailureUntilReconnected()
    {
        Online();
        var manager = Find<ConnectionManager>();
        PhotonNetwork.Disconnect();
        Assert.True(Engine.StepUntil(() => NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Not_Connected));
        // E and Q are tapped, with two frames after each, and the play menu must still show the
        // failure text and the reconnect button.
        Input.TapKey(KeyCode.E);
        EngineLoop.Step(2);
        Input.TapKey(KeyCode.Q);
        EngineLoop.Step(2);
        Assert.Equal("Play", Panel());
        Assert.Equal("Failed to connect to server.", manager.connectionState.text);
        Assert.True(manager.reconnect.gameObject.activeSelf);

        UIInput.Click(Find("QuickPlay"));
        // Quick play here reconnects, which clears the failure text and hides the reconnect
        // button.
        Assert.True(Engine.StepUntil(() => manager.connectionState.text == ""));
        Assert.False(manager.reconnect.gameObject.activeSelf);
    }

    /// <summary>Clicks quick play and records the matchmaking status text's changes until the condition holds.</summary>
    static List<string> QuickPlay(Func<bool> until, int frames)
    {
        var status = Find("status_text").GetComponent<TextMeshProUGUI>();
        var seen = new List<string>();
        UIInput.Click(Find("QuickPlay"));
        Assert.True(Engine.StepUntil(() =>
        {
            // Only changes are recorded, so a text held for many frames appears once in the list.
            if (seen.LastOrDefault() != status.text) seen.Add(status.text);
            return until();
        }, frames));
        return seen;
    }

    [Fact]
    public void QuickPlayAloneCreatesAGameRoomAndTimesOut()
    {
        Online();
        var queue = Host.NetworkMenus.Queue;
        bool inGameRoom = false;
        var seen = QuickPlay(() =>
        {
            // The game-room check is accumulated with OR, because the room is left again before
            // the timeout prompt ends the wait.
            inGameRoom |= PhotonNetwork.InRoom && NetworkManager.CurrentRoomType == NetworkManager.RoomType.Game && (int)PhotonNetwork.CurrentRoom.CustomProperties["C0"] == 1;
            return MainPrompt.IsOpen;
        }, (int)(queue.giveUpTime * 60) + 120);
        Assert.True(inGameRoom);
        // Earlier texts are skipped up to the first "Connecting to Lobby...". If that text never
        // appeared, `IndexOf` gives -1, `Skip(-1)` keeps the whole list and the comparison fails.
        Assert.Equal(new[] { "Connecting to Lobby...", "Searching for room...", "Searching for players..." }, seen.Skip(seen.IndexOf("Connecting to Lobby...")));
        Assert.Equal("Matchmaking timed out.", Text("Message", MainPrompt));
        Assert.True(Engine.StepUntil(() => !PhotonNetwork.InRoom));
        Assert.True(Engine.StepUntil(() => Panel() == "Play" && Find("Play").GetComponent<WELVERENMenu>().IsOpen && NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected));
    }

    [Fact]
    public void QuickPlayWithOnePlayerEnoughAssignsTeamsCountsDownAndLoadsTheMap()
    {
        Online();
        var queue = Host.NetworkMenus.Queue;
        // One player meets the minimum on its own, so matchmaking reaches its start countdown
        // alone.
        queue.minPlayers = 1;
        // The frame limit is the start time plus four seconds, at 60 frames per second.
        var seen = QuickPlay(() => GameManager.instance.State != GameManager.GameState.Menus, (int)((queue.startTimeIfMinimumsHit + 4) * 60));
        Assert.Equal("Starting in...", seen.Last());
        Assert.Equal(Matchmaking_Menu.Matchmaking.Complete, Matchmaking_Menu.MatchmakingState);
        // The local player's `T0` property must be an int that indexes the queue's team list.
        Assert.True(PhotonNetwork.LocalPlayer.CustomProperties["T0"] is int team && team >= 0 && team < queue.teams.Length);
        Assert.True(Engine.StepUntil(() => SceneManager.GetActiveScene().name == queue.map.loadName && !SceneManager.GetSceneByName("MainUI").isLoaded));
    }

    [Fact]
    public void CreateCustomGameWithACodeMakesAListedCustomRoom()
    {
        Online();
        UIInput.Click(Find("CustomGames"));
        Assert.True(Engine.StepUntil(() => Panel() == "CustomLobbies" && Find<CustomLobbies_Menu>().isActiveAndEnabled));
        UIInput.Click(Find("Refresh", Find<CustomLobbies_Menu>()));
        EngineLoop.Step(2);
        // Before any room is created, every listing in the list must be inactive.
        Assert.DoesNotContain(Find<CustomLobbies_Menu>().GetComponentsInChildren<CustomGameListing>(), l => l.gameObject.activeSelf);

        CreateCustomGame("Rudeword Room");
        var room = PhotonNetwork.CurrentRoom.CustomProperties;
        Assert.Equal(NetworkManager.RoomType.Custom, NetworkManager.CurrentRoomType);
        Assert.Equal("Rudeword Room", room["N"]);
        // `C1` must be four characters of capitals and digits from 1 to 9, and the second assert
        // also rules out the letter O.
        Assert.Matches("^[A-Z1-9]{4}$", (string)room["C1"]);
        Assert.DoesNotContain("O", (string)room["C1"]);
        Assert.Equal(1, room["C0"]);
        Assert.Equal("Classic", room["GMN"]);
        // The lobby label reads "CENSORED", not the name typed into the prompt.
        Assert.Equal("CENSORED", Text("customGameName_text", Find<Online_Lobby>()));
    }

    [Fact]
    public void JoinByCodeRefusesShortCodesAndReportsUnknownOnes()
    {
        Online();
        UIInput.Click(Find("CustomGames"));
        Assert.True(Engine.StepUntil(() => Panel() == "CustomLobbies" && Find<CustomLobbies_Menu>().isActiveAndEnabled));
        var prompt = Find<JoinViaCodePrompt>();
        // The same flow is run twice: a two-character code must be refused as invalid input, and
        // an unknown four-character code must be reported as not found, without joining a room
        // either time.
        foreach (var (code, title) in new[] { ("AB", "Invalid Input"), ("ZZZZ", "Room code not found") })
        {
            UIInput.Click(Find("JoinViaCode", Find<CustomLobbies_Menu>()));
            EngineLoop.Step();
            Find("RoomCode", prompt).GetComponent<TMP_InputField>().text = code;
            UIInput.Click(Find("Accept", prompt));
            Assert.True(Engine.StepUntil(() => MainPrompt.IsOpen));
            Assert.Equal(title, MainPrompt.title.text);
            Assert.False(PhotonNetwork.InRoom);
            // Accepting the shared prompt has to return the player to the custom lobby list before
            // the next try.
            UIInput.Click(Find("Accept", MainPrompt));
            Assert.True(Engine.StepUntil(() => Panel() == "CustomLobbies" && Find<CustomLobbies_Menu>().isActiveAndEnabled));
        }
    }

    /// <summary>From the play menu into the custom lobby list.</summary>
    static void ToCustomLobbies()
    {
        UIInput.Click(Find("CustomGames"));
        Assert.True(Engine.StepUntil(() => Panel() == "CustomLobbies" && Find<CustomLobbies_Menu>().isActiveAndEnabled));
    }

    [Fact]
    public void CreateAndJoinPromptsCloseOnDeclineAndOnThePadsB()
    {
        Online();
        ToCustomLobbies();
        UIInput.Click(Find("Create", Find<CustomLobbies_Menu>()));
        EngineLoop.Step();
        UIInput.Click(Find("Decline", Find<CreateCustomGamePrompt>()));
        // Both the Decline button and B pressed on player 0's controller must bring the prompt
        // state back to `No`.
        Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.No));
        UIInput.Click(Find("JoinViaCode", Find<CustomLobbies_Menu>()));
        EngineLoop.Step(2);
        Rewired.ReInput.PressButton(0, "B");
        Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.No));
        Assert.False(PhotonNetwork.InRoom);
    }

    [Fact]
    public void CustomLobbiesBackReturnsToThePlayMenu()
    {
        Online();
        ToCustomLobbies();
        UIInput.Click(Find("Back", Find<CustomLobbies_Menu>()));
        Assert.True(Engine.StepUntil(() => Panel() == "Play" && Find("Play").GetComponent<WELVERENMenu>().IsOpen));
        // Reopening the list after Back shows that leaving it does not block a return.
        ToCustomLobbies();
    }

    [Fact]
    public void TheLobbysRoomCodeButtonShowsTheCode()
    {
        Online();
        CreateCustomGame("Code Room");
        var button = Find("RoomCode", Find<Online_Lobby>());
        // The code text stays hidden until the button is clicked, and afterwards it must equal the
        // room's `C1` property.
        Assert.False(Find("Code", button.transform).activeSelf);
        UIInput.Click(button);
        Assert.Equal(PhotonNetwork.CurrentRoom.CustomProperties["C1"], Text("Code", button.transform));
    }

    [Fact]
    public void AChosenPerkShowsOnTheLobbyRowAndItsProfile()
    {
        Online();
        UIInput.Click(Find("CustomizeButton"));
        EngineLoop.Step();
        var menu = Object.FindObjectsOfType<Customization_Menu>().Single();
        // The perk button is reached through `Host.Scenes.Get` on the customization menu rather
        // than by object name.
        UIInput.Click(((WELVERENButton)Host.Scenes.Get(menu, "babyPerk_button")).gameObject);
        UIInput.Click(menu.GetComponentsInChildren<Perk_Button>().First(b => b.PerkData.PerkName == "Early Walker").gameObject);
        UIInput.Click(Find("Back", Find("Customization").transform));
        // Ninety frames let the customization menu close and the choice settle before the room is
        // created.
        EngineLoop.Step(90);
        CreateCustomGame("Perk Room");
        var row = Find<Online_Lobby>().GetComponentsInChildren<LobbyPlayer>().Single();
        // One chosen perk shows the first perk icon and hides the second, both on the lobby row
        // and in the profile's baby perks.
        Assert.Equal(new[] { true, false }, Icons(row));
        UIInput.Click(Find("ViewProfile", row));
        EngineLoop.Step();
        Assert.Equal(new[] { true, false }, Icons(Find("babyPerks").transform));
    }

    /// <summary>
    /// Shown state of the two perk icons under a component, in slot order.
    /// </summary>
    static bool[] Icons(Component perks) => new[] { Find("PerkOne", perks).activeSelf, Find("PerkTwo", perks).activeSelf };

    [Fact]
    public void LobbyHostLocksAllowsSwitchingSwitchesATeamAndExits()
    {
        Online();
        CreateCustomGame("Friendly Room");
        var lobby = Find<Online_Lobby>();
        UIInput.Click(Find("LockRoom", lobby));
        // Locking must close the room on Photon's side, and the button label changes to "Locked".
        Assert.True(Engine.StepUntil(() => !PhotonNetwork.CurrentRoom.IsOpen));
        Assert.Equal("Locked", Text("Text", Find("LockRoom", lobby).transform));

        Assert.False(Find("teamSwitchDisabled_print", lobby).activeSelf);
        // Clicking the team-switching toggle shows the disabled notice and hides the general
        // `SwitchTeams` button. The row's own `SwitchTeam` button below must still move the host
        // to the daddies.
        UIInput.Click(Find("AllowTeamSwitching", lobby));
        EngineLoop.Step();
        Assert.Equal("Allow Team Swap", Text("Text", Find("AllowTeamSwitching", lobby).transform));
        Assert.True(Find("teamSwitchDisabled_print", lobby).activeSelf);
        Assert.False(Find("SwitchTeams", lobby).activeSelf);

        var row = lobby.GetComponentsInChildren<LobbyPlayer>().Single();
        Assert.Equal("Babies", row.transform.parent.name);
        UIInput.Click(Find("SwitchTeam", row));
        Assert.True(Engine.StepUntil(() => NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer) == NetworkManager.DADDY));
        EngineLoop.Step();
        Assert.Equal("Daddies", lobby.GetComponentsInChildren<LobbyPlayer>().Single().transform.parent.name);

        UIInput.Click(Find("Exit", lobby));
        EngineLoop.Step();
        // Exit asks first through the shared prompt, and only Accept leaves the room and returns
        // to the list.
        Assert.Equal("Exit", MainPrompt.title.text);
        UIInput.Click(Find("Accept", MainPrompt));
        Assert.True(Engine.StepUntil(() => !PhotonNetwork.InRoom && Panel() == "CustomLobbies" && Find<CustomLobbies_Menu>().isActiveAndEnabled));
    }

    [Fact]
    public void LobbyCountdownTicksThreeTwoOneAndStartsTheMap()
    {
        Online();
        CreateCustomGame("Friendly Room");
        var lobby = Find<Online_Lobby>();
        var texts = new List<string>();
        var countdown = Find("Text", Find("Countdown", lobby).transform).GetComponent<TextMeshProUGUI>();
        // Earlier posted sound events are cleared, so only this countdown's events are compared.
        AkSoundEngine.Posted.Clear();
        UIInput.Click(Find("StartGame", lobby));
        Assert.True(Engine.StepUntil(() =>
        {
            if (texts.LastOrDefault() != countdown.text) texts.Add(countdown.text);
            return GameManager.instance.State != GameManager.GameState.Menus;
        }, 400));
        // Texts before the first "3" are dropped. The countdown must then read 3, 2, 1, 0 in that
        // order, each matched by its sound event, before loading begins.
        Assert.Equal(new[] { "3", "2", "1", "0" }, texts.Skip(texts.IndexOf("3")));
        Assert.Equal(new[] { "Countdown3", "Countdown2", "Countdown1", "Countdown_Begin" }, AkSoundEngine.Posted.Select(p => p.Name).Where(n => n.StartsWith("Countdown")));
        Assert.Equal(GameManager.GameState.LoadingGame, GameManager.instance.State);
        // The map scene must become active and the MainUI scene must be unloaded.
        Assert.True(Engine.StepUntil(() => SceneManager.GetActiveScene().name == "TheHouse_Scene" && !SceneManager.GetSceneByName("MainUI").isLoaded));
    }
}
