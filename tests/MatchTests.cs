/*
 * Drives the whole program through its real menus to check local play, from plugging in pads to
 * the end of a match. Each test starts from `Engine.Fresh` through `ToPlayMenu`, and the helpers
 * build on one another: `ToPlayMenu`, then `Hold` for joining, then `ToLocalRoom`, then
 * `StartMatch`, with `StartLocalMatch` chaining them into a running two-player match. Everything
 * is found by object name with inactive objects included, so a renamed object in a scene breaks
 * lookups here. Party members, characters and game mode are read through their static instances,
 * which hold the state the steps share.
 */
using System.Linq;
using Photon.Pun;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using WELVEREN;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A local match, lobby to game over.</summary>
public class MatchTests
{
    /// <summary>
    /// Takes the first transform with an exact name match, searched under `under` or across every
    /// loaded object when it is null; inactive objects count, and `First` throws when nothing
    /// matches.
    /// </summary>
    internal static GameObject Find(string name, Component under = null) =>
        (under == null ? Object.FindObjectsOfType<Transform>(true) : under.GetComponentsInChildren<Transform>(true)).First(t => t.name == name).gameObject;

    /// <summary>
    /// Name of the main panel manager's current panel, or null when none is current; the test
    /// helpers use it to tell which menu screen is showing.
    /// </summary>
    static string Panel() => Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>(true).First().CurrentPanel?.name;

    /// <summary>Boots with the given number of pads plugged in and connects from the title screen to the play menu.</summary>
    static Joystick[] ToPlayMenu(int pads)
    {
        // Gives each test a new data folder and a reset engine, so party saves and stats from
        // earlier tests cannot leak in.
        Engine.Fresh();
        // The pads are connected before `Boot`, so the program starts with them already present;
        // the late-plug test connects its pad only after reaching the play menu.
        var plugged = Enumerable.Range(0, pads).Select(_ => ReInput.ConnectJoystick()).ToArray();
        Engine.Boot();
        // Return on the title screen connects; the wait needs both the panel name and the menu
        // being open, since the name alone can match while it is still animating.
        Input.TapKey(KeyCode.Return);
        Assert.True(Engine.StepUntil(() => Panel() == "Play" && Find("Play").GetComponent<WELVERENMenu>().IsOpen));
        return plugged;
    }

    /// <summary>The pad holds the buttons (both triggers to join, Back to leave): after a second, not half of one, the party has the given size.</summary>
    static void Hold(Joystick pad, int partySize, params string[] buttons)
    {
        // Buttons stay pressed until released below, so the hold spans both waits.
        foreach (var b in buttons) pad.Press(b, true);
        // Thirty frames come first and the size must not yet have changed, which shows a short
        // hold is not enough; only then may up to sixty more frames pass before the size must
        // match.
        EngineLoop.Step(30);
        Assert.NotEqual(partySize, PartyManager.PartySize);
        Assert.True(Engine.StepUntil(() => PartyManager.PartySize == partySize, 60));
        foreach (var b in buttons) pad.Release(b);
    }

    /// <summary>
    /// Both triggers together are the join gesture used by every join in these tests.
    /// </summary>
    static readonly string[] Triggers = { "Left Trigger", "Right Trigger" };

    /// <summary>Boots with a pad plugged in, connects from the title screen; on the play menu the pad player holds both triggers to join.</summary>
    internal static Joystick ToPlayMenuWithTwoPlayers()
    {
        // Only one pad is plugged in, so joining takes the party from one member (mouse and
        // keyboard) to two.
        var pad = ToPlayMenu(1)[0];
        Hold(pad, 2, Triggers);
        return pad;
    }

    /// <summary>The play menu's splitscreen button: offline, into the local room and its lobby.</summary>
    internal static Local_Lobby ToLocalRoom()
    {
        // The button is looked up under the play menu, because other objects may share the name.
        UIInput.Click(Find("Splitscreen", Find("Play").transform));
        // Waits for the room, the panel and exactly one lobby; the extra step then lets the lobby
        // finish its first frame before it is returned.
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom && Panel() == "Splitscreen" && Object.FindObjectsOfType<Local_Lobby>().Length == 1));
        EngineLoop.Step();
        return Object.FindObjectsOfType<Local_Lobby>().First();
    }

    /// <summary>The lobby's start button: its countdown ends, the map loads and the mode begins.</summary>
    internal static void StartMatch()
    {
        // The lobby's countdown runs before the map loads, so the wait allows 900 frames before
        // the mode must report `InGame`.
        UIInput.Click(Find("StartGame", Object.FindObjectsOfType<Local_Lobby>().First()));
        // `GameMode.instance` is checked for null first because it only exists once the map has
        // loaded.
        Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 900));
        EngineLoop.Step();
    }

    /// <summary>
    /// Reads the name labels of the lobby rows under one team column, in child order, so the
    /// returned order is the order shown.
    /// </summary>
    static string[] Column(Local_Lobby lobby, string column) =>
        Find(column, lobby).GetComponentsInChildren<LobbyPlayer>().Select(r => Find("Name", r).GetComponent<TextMeshProUGUI>().text).ToArray();

    /// <summary>Two players in the local lobby, the mode and rules set; the first (the mouse) switches to the daddies and starts the match.</summary>
    internal static Joystick StartLocalMatch(string mode = null, System.Action<GamemodeSettings> rules = null)
    {
        var pad = ToPlayMenuWithTwoPlayers();
        var lobby = ToLocalRoom();
        // A null mode keeps whatever settings are active; otherwise the named
        // `GamemodeSettings_Data` asset is loaded from Resources and applied before `rules`
        // adjusts it.
        if (mode != null) GamemodeSettings.instance.InitializeFromData(Resources.Load<GamemodeSettings_Data>(mode));
        rules?.Invoke(GamemodeSettings.instance);
        // `SwitchTeams` moves the mouse player, named "Player", from Babies to Daddies. This is
        // why `Player(0)` is the daddy and `Player(1)` the pad's baby in every match test.
        UIInput.Click(Find("SwitchTeams", lobby));
        StartMatch();
        return pad;
    }

    [Fact]
    public void TheSplitscreenLobbysGameRulesSetTheMode()
    {
        // No pads are connected, so the lobby has only the mouse player.
        ToPlayMenu(0);
        var lobby = ToLocalRoom();
        UIInput.Click(Find("GameRulesButton", lobby));
        EngineLoop.Step(2);
        var rules = Object.FindObjectsOfType<GameRules_Menu>().Single();
        // One "Next" on the mode selector within the rules menu must land on Mayhem, which the
        // last assert checks once the match runs.
        UIInput.Click(Find("Next", Find("Gamemode", rules).transform));
        UIInput.Click(Find("Back", rules));
        // Back has to return focus to the lobby menu before the start button is clicked.
        Assert.True(Engine.StepUntil(() => lobby.Menu.IsOpen));
        StartMatch();
        Assert.IsType<Mayhem_Gamemode>(GameMode.instance);
    }

    /// <summary>
    /// Throws if no active character has that player id, for example while a dead one is waiting to
    /// respawn.
    /// </summary>
    internal static Character Player(int id) => Character.ActiveCharacters.First(c => c.playerId == id);

    [Fact]
    public void HeldTriggersAddAPadPlayerAndTheSplitscreenLobbyCountsDownIntoTheMatch()
    {
        ToPlayMenuWithTwoPlayers();
        var lobby = ToLocalRoom();
        Assert.True(PhotonNetwork.OfflineMode);
        // The room type is stored as a boxed int in the room properties, so it is unboxed to int
        // before the cast to the enum.
        Assert.Equal(NetworkManager.RoomType.Local, (NetworkManager.RoomType)(int)PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.TYPE]);
        Assert.Equal(4, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Equal("Player's Game", PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.NAME]);
        Assert.Equal("2/4", Find("players_in_lobby", lobby).GetComponent<TextMeshProUGUI>().text);
        // Both players start on Babies, with the mouse's "Player" first and the pad's "Player 1"
        // second.
        Assert.Equal(new[] { "Player", "Player 1" }, Column(lobby, "Babies"));

        UIInput.Click(Find("SwitchTeams", lobby));
        EngineLoop.Step();
        Assert.Equal(new[] { "Player 1" }, Column(lobby, "Babies"));
        Assert.Equal(new[] { "Player" }, Column(lobby, "Daddies"));

        UIInput.Click(Find("StartGame", lobby));
        EngineLoop.Step();
        // One frame after Start, the countdown already reads 3, and joining or leaving is locked
        // for the rest of it.
        Assert.Equal("3", Find("Text", Find("Countdown", lobby).transform).GetComponent<TextMeshProUGUI>().text);
        Assert.False(Local_Lobby.ValidJoinLeaveTime);
        Assert.True(Engine.StepUntil(() => GameManager.instance.State == GameManager.GameState.LoadingGame, 240));
        // When loading begins the countdown has reached 0, so it runs 3, 2, 1, 0 within the
        // 240-frame limit.
        Assert.Equal("0", Find("Text", Find("Countdown", lobby).transform).GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void UnpluggingTheJoinedPlayersPadTellsThatAControllerDisconnected()
    {
        var pad = ToPlayMenuWithTwoPlayers();
        ReInput.DisconnectJoystick(pad);
        // Within ten frames of the joined player's pad being disconnected, the shared prompt must
        // be up with its title.
        Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting, 10));
        Assert.Equal("Controller Disconnected", NetworkTests.MainPrompt.title.text);
    }

    [Fact]
    public void TheThirdLocalPlayerHoldingBackLeavesTheParty()
    {
        var pads = ToPlayMenu(2);
        Hold(pads[0], 2, Triggers);
        Hold(pads[1], 3, Triggers);
        // After the third member leaves, the pad it used is expected among the first member's
        // joysticks rather than left unassigned.
        Hold(pads[1], 2, "Back");
        Assert.Contains(pads[1], PartyManager.instance.PartyMembers[0].RewiredPlayer.controllers.Joysticks);
    }

    [Fact]
    public void APadPluggedInLateJoinsAndJoinsAgainAfterLeaving()
    {
        ToPlayMenu(0);
        // Connected only after the play menu is open, to show a pad can join without being present
        // at boot.
        var pad = ReInput.ConnectJoystick();
        Hold(pad, 2, Triggers);
        // Holding Back takes the party from two to one, and the third hold shows the same pad can
        // join again.
        Hold(pad, 1, "Back");
        Hold(pad, 2, Triggers);
    }

    [Fact]
    public void StartingTheMatchLoadsTheHouseAndSpawnsTheBabyAtACribAndTheDaddyAtADaddySpawn()
    {
        StartLocalMatch();
        Assert.Equal(GameManager.GameState.InGame, GameManager.instance.State);
        Assert.Equal("TheHouse_Scene", SceneManager.GetActiveScene().name);
        Assert.IsType<Classic_Gamemode>(GameMode.instance);
        Assert.Equal(2, Character.ActiveCharacters.Count);
        var daddy = Assert.IsType<Daddy>(Player(0));
        var baby = Assert.IsType<Baby>(Player(1));
        Assert.Equal(1, daddy.Team);
        Assert.Equal(0, baby.Team);
        // Spawns are compared by exact position against every crib's spawn point and against each
        // room's "DaddySpawn" child.
        Assert.Contains(baby.transform.position, Object.FindObjectsOfType<CribSpawn>().Select(c => c.spawnPosition.position));
        Assert.Contains(daddy.transform.position, Object.FindObjectsOfType<Room>().Select(r => r.transform.Find("DaddySpawn").position));
        Assert.NotNull(daddy.PlayerHUD);
        Assert.NotNull(baby.PlayerHUD);
    }

    [Fact]
    public void ChangingTheSplitscreenBorderOrModeInAMatchKeepsEachPlayersLayerHiddenFromItsOwnCamera()
    {
        StartLocalMatch();
        var camera = Player(0).cameras.Camera;
        int mask = camera.cullingMask;
        PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.SetSplitScreenBorderPercent(10);
        EngineLoop.Step();
        // A border of 10 percent must leave the camera at 0.95 of the width, to three decimals;
        // the culling mask captured before the change must come through both the border and the
        // mode change unchanged.
        Assert.Equal(0.95f, camera.rect.width, 3);
        Assert.Equal(mask, camera.cullingMask);
        PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.SetSplitScreenMode(true);
        EngineLoop.Step();
        Assert.Equal(mask, camera.cullingMask);
    }

    [Fact]
    public void ClassicTimeOutGivesTheDaddiesTheRoundAndReturnsToTheSplitscreenLobby()
    {
        StartLocalMatch();
        var hud = Player(1).PlayerHUD;
        // Setting the mode's timer to 300 seconds must end a classic round within ten frames as a
        // timeout.
        GameMode.instance.GamemodeTimer = 5 * 60f;
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        Assert.Equal(GameManager.GameState.GameOver, GameManager.instance.State);
        // The HUD's messages appear after the state change, so frames pass before the small
        // message is awaited.
        EngineLoop.Step(30);
        Assert.True(Engine.StepUntil(() => hud.smallMessageText.textBox.text == "You Lose.", 300));
        Assert.Equal("Game Over", hud.bigMessageText.textBox.text);
        Assert.True(Engine.StepUntil(() => GameManager.instance.State == GameManager.GameState.Menus, 600));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // The load context tells the menu to reopen the splitscreen lobby instead of the title
        // menu.
        Assert.Equal(GameManager.LoadMenuContext.ReturnToSplitscreen, GameManager.instance.LoadMenu_Context);
        Assert.True(Engine.StepUntil(() => Panel() == "Splitscreen"));
        var members = PartyManager.instance.PartyMembers;
        // The timeout credits a daddy win to member 0 (the mouse, switched to Daddies) and no baby
        // win to member 1.
        Assert.Equal(1, members[0].GameSaveData.profileSave.GetStatValue(ProfileSave.StatId.Daddy_Wins));
        Assert.Equal(0, members[1].GameSaveData.profileSave.GetStatValue(ProfileSave.StatId.Baby_Wins));
    }

    /// <summary>
    /// Reads a saved profile stat of a party member by index; 0 is the mouse, 1 the pad.
    /// </summary>
    static int Stat(int member, ProfileSave.StatId stat) => PartyManager.instance.PartyMembers[member].GameSaveData.profileSave.GetStatValue(stat);

    [Fact]
    public void WhenEveryBabyIsDeadTheBabiesWinAndTheDeadBabySpectates()
    {
        var pad = StartLocalMatch();
        var baby = Player(1);
        // Damage of 1000 is taken as enough to kill the baby in this mode, which the next assert
        // checks.
        baby.ChangeHealth(-1000);
        Assert.True(baby.dead);
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        // With the baby dead, the asserts expect the baby win on member 1 and no daddy win on
        // member 0.
        Assert.Equal(1, Stat(1, ProfileSave.StatId.Baby_Wins));
        Assert.Equal(0, Stat(0, ProfileSave.StatId.Daddy_Wins));
        // No spectator exists until the dead player presses a button; the pad's right trigger then
        // makes exactly one, bound to member 1 with its own HUD.
        Assert.Empty(Spectator.Spectators);

        pad.Press("Right Trigger");
        EngineLoop.Step(2);
        var spectator = Assert.Single(Spectator.Spectators);
        Assert.Same(PartyManager.instance.PartyMembers[1], spectator.PartyMember);
        Assert.NotNull(spectator.HUD);
        Assert.True(Engine.StepUntil(() => baby.PlayerHUD.smallMessageText.textBox.text == "You Win!", 300));
    }

    [Fact]
    public void WithRespawnsOnADeadBabyRespawnsAtACribAfterTheRespawnTime()
    {
        // Respawns on, two points to win and a respawn time of 2, so one death cannot end the
        // match and the baby must come back.
        StartLocalMatch(null, rules => { rules.SetBabySpawn(true); rules.SetPointsToWin(2); rules.SetRespawnTime(2); });
        var baby = Player(1);
        baby.ChangeHealth(-1000);
        Assert.True(baby.dead);
        // 90 frames is too short for the respawn time of 2 and 150 is enough, so the baby is still
        // absent after the first wait and present after the second.
        EngineLoop.Step(90);
        Assert.DoesNotContain(Character.ActiveCharacters, c => c.playerId == 1 && !c.dead);
        EngineLoop.Step(60);
        var reborn = Assert.Single(Character.ActiveCharacters, c => c.playerId == 1 && !c.dead);
        Assert.IsType<Baby>(reborn);
        // The reborn baby must stand on a crib spawn point, as at match start.
        Assert.Contains(reborn.transform.position, Object.FindObjectsOfType<CribSpawn>().Select(c => c.spawnPosition.position));
        Assert.Equal(GameMode.State.InGame, GameMode.instance._State);
        Assert.Empty(Spectator.Spectators);
    }

    [Fact]
    public void PointPartyGoesToTheFirstTeamToThePointsOrTheFirstPlayerInFreeForAllOrTheHighestAtTimeOut()
    {
        StartLocalMatch("Gamemodes/PointParty");
        Assert.IsType<Mayhem_Gamemode>(GameMode.instance);
        // One 600-point score leaves the match running while a second one ends it, so with team
        // points the limit lies above 600 and at most 1200; the win is counted for member 1's
        // team.
        GameMode.ScorePointPartyPoints(Player(1), 600, "Test");
        EngineLoop.Step(5);
        Assert.Equal(GameMode.State.InGame, GameMode.instance._State);
        GameMode.ScorePointPartyPoints(Player(1), 600, "Test");
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        Assert.Equal(1, Stat(1, ProfileSave.StatId.Baby_Wins));

        // Each `StartLocalMatch` call runs the whole `Engine.Fresh` flow again, so the three cases
        // share no party or stats.
        StartLocalMatch("Gamemodes/PointParty", rules => rules.SetFreeForAll(true));
        // In free-for-all a single 1000-point score ends the match, and the HUD messages split
        // winner and loser by player.
        GameMode.ScorePointPartyPoints(Player(1), 1000, "Test");
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        Assert.True(Engine.StepUntil(() => Player(1).PlayerHUD.smallMessageText.textBox.text == "You Win!", 300));
        Assert.Equal("You Lose.", Player(0).PlayerHUD.smallMessageText.textBox.text);

        // With `SetXPointsWins(false)` a score of 2000 no longer ends the match. After player 0
        // reaches 2100 against player 1's 2000, the forced timeout must give the win to player 0's
        // daddies.
        StartLocalMatch("Gamemodes/PointParty", rules => rules.SetXPointsWins(false));
        GameMode.ScorePointPartyPoints(Player(0), 100, "Test");
        GameMode.ScorePointPartyPoints(Player(1), 2000, "Test");
        EngineLoop.Step(5);
        Assert.Equal(GameMode.State.InGame, GameMode.instance._State);
        GameMode.ScorePointPartyPoints(Player(0), 2000, "Test");
        GameMode.instance.GamemodeTimer = 5 * 60f;
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        Assert.Equal(1, Stat(0, ProfileSave.StatId.Daddy_Wins));
    }

    [Fact]
    public void NightmareGoesToTheDaddiesWhenTheyFillAndStartEveryGenerator()
    {
        StartLocalMatch("Gamemodes/DaddysNightmare");
        // A few frames let the mode set up its sky, the daddy's items and the generators.
        EngineLoop.Step(3);
        var daddy = Player(0);
        Assert.Equal("NightmareSky", RenderSettings.skybox.name);
        Assert.IsType<DaddyWand>(daddy.inventory.GetItem(0));
        Assert.IsType<Flashlight>(daddy.inventory.GetItem(1));
        var generators = Object.FindObjectsOfType<NightmareGenerator>();
        Assert.Equal(3, generators.Length);
        for (int i = 0; i < 2; i++)
        {
            // The first two generators are filled to 0.75 and started; the third is started empty,
            // and the HUD must still read 2/3 with the match running.
            generators[i].FillTank(0.75f);
            generators[i].TurnOn(daddy);
        }
        generators[2].TurnOn(daddy);
        EngineLoop.Step();
        Assert.Equal("2/3", Label("generatorText", daddy.PlayerHUD));
        Assert.Equal(GameMode.State.InGame, GameMode.instance._State);
        // Once the third is filled and started, every generator is running and the match must end
        // as a daddy win.
        generators[2].FillTank(0.75f);
        generators[2].TurnOn(daddy);
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        Assert.Equal(1, Stat(0, ProfileSave.StatId.Daddy_Wins));
        Assert.Equal(0, Stat(1, ProfileSave.StatId.Baby_Wins));
    }

    [Fact]
    public void PressingStartOnARunningGeneratorDoesNotStartItAgain()
    {
        StartLocalMatch("Gamemodes/DaddysNightmare");
        EngineLoop.Step(3);
        var generator = Object.FindObjectsOfType<NightmareGenerator>()[0];
        generator.FillTank(0.75f);
        generator.TurnOn(Player(0));
        // The second `TurnOn` on an already running generator must not post `Generator_On` again,
        // so exactly one such event is recorded.
        generator.TurnOn(Player(0));
        EngineLoop.Step();
        Assert.Single(AkSoundEngine.Posted, p => p.Name == "Generator_On");
    }

    [Fact]
    public void NightmareGoesToTheBabiesWhenEveryDaddyIsDead()
    {
        StartLocalMatch("Gamemodes/DaddysNightmare");
        EngineLoop.Step(3);
        // In this mode the baby survives damage of 1000 while the daddy does not, and the daddy's
        // death alone ends the match for the babies.
        Player(1).ChangeHealth(-1000);
        Assert.False(Player(1).dead);
        Player(0).ChangeHealth(-1000);
        Assert.True(Player(0).dead);
        Assert.True(Engine.StepUntil(() => GameMode.instance._State == GameMode.State.Gameover, 10));
        Assert.Equal(1, Stat(1, ProfileSave.StatId.Baby_Wins));
        Assert.Equal(0, Stat(0, ProfileSave.StatId.Daddy_Wins));
    }

    /// <summary>
    /// Text of a TextMeshPro label found by name under a component, inactive children included.
    /// </summary>
    static string Label(string name, Component under) => Find(name, under).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void TheHudShowsTimeAndPointsTabSortsByPointsPauseOpensForThePresserAndQuitReturnsToTheLobby()
    {
        StartLocalMatch("Gamemodes/PointParty", rules => rules.SetFreeForAll(true));
        var hud = Player(0).PlayerHUD;
        EngineLoop.Step(60);
        // The HUD counts down from five minutes, so a second into the match it must read 04:5
        // followed by some digit.
        Assert.Matches("^04:5[0-9]$", Label("gameTimeRemaining", hud));
        // A fractional timer value is set so that the expected 02:30 fixes how the HUD turns a
        // half second into whole seconds.
        GameMode.instance.GamemodeTimer = 149.5f;
        EngineLoop.Step();
        Assert.Equal("02:30", Label("gameTimeRemaining", hud));
        // The points label reads 1000 before anything is scored.
        Assert.Equal("1000", Label("points", hud));
        GameMode.ScorePointPartyPoints(Player(1), 300, "Test");
        // Player 0 is scored after player 1 with more points, so the tab list's order 500 then 300
        // comes from sorting by points, not from scoring order.
        GameMode.ScorePointPartyPoints(Player(0), 500, "Test");

        // Keyboard keys belong to the mouse player, so only player 0's tab menu and pause menu
        // open.
        Input.TapKey(KeyCode.Tab);
        EngineLoop.Step(2);
        Assert.True(hud.TabMenu_Panels.IsOpen);
        Assert.False(Player(1).PlayerHUD.TabMenu_Panels.IsOpen);
        var rows = Find("ffa_layout", hud).GetComponentsInChildren<LobbyPlayer>();
        Assert.Equal(new[] { "Player", "Player 1" }, rows.Select(r => Label("player_name", r)));
        Assert.Equal(new[] { "500", "300" }, rows.Select(r => Label("playerScore", r)));
        Input.TapKey(KeyCode.Tab);
        EngineLoop.Step(2);
        Assert.False(hud.TabMenu_Panels.IsOpen);

        Input.TapKey(KeyCode.Escape);
        EngineLoop.Step(2);
        Assert.True(hud.IsPaused);
        Assert.False(Player(1).PlayerHUD.IsPaused);
        UIInput.Click(Find("Quit", hud));
        EngineLoop.Step();
        var prompt = Find("QuitPrompt", hud).GetComponent<WELVERENPromptMenu>();
        Assert.True(prompt.IsOpen);
        Assert.Equal("Are you sure you want to quit?", Label("Message", prompt));
        UIInput.Click(Find("Accept", prompt));
        // Accepting the quit prompt sets the `QuitGame` context at once, before the menu scene has
        // loaded, and the lobby must still come back as the splitscreen panel.
        Assert.Equal(GameManager.LoadMenuContext.QuitGame, GameManager.instance.LoadMenu_Context);
        Assert.True(Engine.StepUntil(() => GameManager.instance.State == GameManager.GameState.Menus, 600));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Engine.StepUntil(() => Panel() == "Splitscreen"));
    }

    /// <summary>The main menu's cursor is the shared one: back in the lobby after a match, the pad's stick moves it, and A held on the points slider with the stick pushed steps it by the mode's step.</summary>
    [Fact]
    public void BackInTheSplitscreenLobbyThePadsStickMovesTheMenuCursorAndSlidesTheRules()
    {
        var pad = StartLocalMatch("Gamemodes/PointParty");
        var hud = Player(0).PlayerHUD;
        Input.TapKey(KeyCode.Escape);
        EngineLoop.Step(2);
        UIInput.Click(Find("Quit", hud));
        EngineLoop.Step();
        UIInput.Click(Find("Accept", Find("QuitPrompt", hud).transform));
        // Quitting reloads the menu scene, so the lobby is looked up fresh and not kept from
        // before the match.
        Assert.True(Engine.StepUntil(() => Panel() == "Splitscreen" && Object.FindObjectsOfType<Local_Lobby>().Length == 1, 900));
        UIInput.Click(Find("GameRulesButton", Object.FindObjectsOfType<Local_Lobby>().First()));
        EngineLoop.Step(2);
        var points = Find("PointsToWin", Object.FindObjectsOfType<GameRules_Menu>().Single()).GetComponent<UnityEngine.UI.Slider>();

        // The pad's stick must move the shared menu cursor to the right once the pad is back in
        // the lobby.
        var cursor = WELVERENCursor.SharedCursor;
        float x = cursor.transform.position.x;
        pad.SetAxis("Left Stick X", 1f, true);
        EngineLoop.Step(5);
        pad.Release("Left Stick X");
        Assert.True(cursor.transform.position.x > x);

        // With the cursor on the slider and A held, pushing the stick must change the value by one
        // `pointsToWinIncrementAmount` step within 20 frames. The mode's active `pointsToWin` must
        // then equal the slider.
        UIInput.PointAt(points.gameObject);
        pad.Press("A", true);
        EngineLoop.Step(2);
        float before = points.value;
        pad.SetAxis("Left Stick X", 1f, true);
        Assert.True(Engine.StepUntil(() => points.value != before, 20));
        Assert.Equal(before + GamemodeSettings.instance.ReferenceData.gamemodeSettings.MenuSettingsAllowed.pointsToWinIncrementAmount, points.value);
        Assert.Equal(points.value, GamemodeSettings.instance.ActiveSettings.Options.pointsToWin);
    }

    [Fact]
    public void APadPlayersPauseOpensOnlyItsGamepadControls()
    {
        var pad = StartLocalMatch();
        // Start on the pad pauses only the pad player's HUD, whose open controls menu edits member
        // 1.
        pad.Press("Start");
        EngineLoop.Step(2);
        var hud = Player(1).PlayerHUD;
        Assert.True(hud.IsPaused);
        Assert.False(Player(0).PlayerHUD.IsPaused);
        var controls = hud.GetComponentInChildren<GamepadControls_Menu>();
        Assert.True(controls.IsOpen);
        Assert.Same(PartyManager.instance.PartyMembers[1], controls.Editor);
        // In that pause menu `PanelButton0` is hidden and `PanelButton2` shown.
        Assert.False(Find("PanelButton0", hud).activeSelf);
        Assert.True(Find("PanelButton2", hud).activeSelf);
    }
}
