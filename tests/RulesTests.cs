/*
 * Tests that drive the online lobby's three sub-menus (game rules, map settings and item rules) by
 * clicking arrow pickers, toggles and sliders. Each test then checks the result in up to three
 * places: the picker labels on screen, the JSON string each settings singleton keeps in a private
 * field (read through Host.Scenes.Get), and, once StartMatch has run, the live GameMode, Map,
 * weather and item spawner. Every test begins with OpenLobbyMenu, which goes online and creates a
 * custom room before opening the wanted sub-menu. The joiner test replays the host's JSON through
 * the settings RPCs to the local player.
 */
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WELVEREN;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The host's game rules, map settings and item spawn rules, from the online lobby into the match.</summary>
public class RulesTests
{
    /// <summary>
    /// Passing true to GetComponentsInChildren includes inactive descendants, so hidden controls
    /// such as FreeForAll can still be found. First returns the first exact name match and throws
    /// if there is none, so a renamed UI object fails the test at this call.
    /// </summary>
    static GameObject Find(string name, Component under) => under.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    /// <summary>
    /// Passing true also includes inactive objects; taking First only makes sense for types the
    /// scene holds once, such as Online_Lobby or Weather.
    /// </summary>
    static T Find<T>() where T : Component => Object.FindObjectsOfType<T>(true).First();

    /// <summary>
    /// An arrow picker shows its current option in a child named "Selected". Before any click the
    /// Gamemode picker reads "Classic".
    /// </summary>
    static string Selected(string picker, Component under) => Find("Selected", Find(picker, under).transform).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Assigning Slider.value raises the slider's onValueChanged when the value changes, so the
    /// menu's listeners run as they would for a drag.
    /// </summary>
    static void Slide(string slider, Component under, float value) => Find(slider, under).GetComponent<Slider>().value = value;

    /// <summary>Online, in a new custom room's lobby, with the lobby's sub-menu open.</summary>
    static T OpenLobbyMenu<T>(string name) where T : Component
    {
        NetworkTests.Online();
        NetworkTests.CreateCustomGame("Rules Room");
        // The lobby's button for a sub-menu is named after it with "Button" appended, e.g.
        // "GameRulesButton".
        UIInput.Click(Find(name + "Button", Find<Online_Lobby>()));
        // Two frames let the click open the sub-menu before it is looked up.
        EngineLoop.Step(2);
        // FindObjectsOfType without true skips inactive objects, so Single asserts that exactly
        // one open instance of the menu exists.
        var menu = Object.FindObjectsOfType<T>().Single();
        Assert.True(menu.GetComponent<WELVERENMenu>().IsOpen);
        return menu;
    }

    /// <summary>The sub-menu's Back to the lobby, and the lobby's start button: the countdown, the map loads and the mode begins.</summary>
    static void StartMatch(Component menu)
    {
        // The start button sits on the lobby, so the sub-menu has to be closed first, and the test
        // waits until the lobby reports its menu open again.
        UIInput.Click(Find("Back", menu));
        Assert.True(Engine.StepUntil(() => Find<Online_Lobby>().Menu.IsOpen));
        UIInput.Click(Find("StartGame", Find<Online_Lobby>()));
        // The countdown and map load take many frames; up to 1200 steps are allowed before the
        // mode must reach InGame.
        Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 1200));
        // One further frame lets the first in-game update run before the test reads match state.
        EngineLoop.Step();
    }

    /// <summary>
    /// Parses the string the host sends to joiners (the same field the joiner test passes to
    /// SyncSettingsToPlayer), so assertions see the rules as they would go over the network.
    /// </summary>
    static GamemodeSettings_JSON Sent() => JsonUtility.FromJson<GamemodeSettings_JSON>((string)Host.Scenes.Get(GamemodeSettings.instance, "serialized_JSON"));

    [Fact]
    public void GameRulesSetTheModeAndItsOptionsForTheRoomAndTheMatch()
    {
        // Classic is the starting mode. In Classic the FreeForAll toggle is hidden and the
        // baby-respawn toggle is shown.
        var rules = OpenLobbyMenu<GameRules_Menu>("GameRules");
        Assert.Equal("Classic", Selected("Gamemode", rules));
        Assert.False(Find("FreeForAll", rules).activeSelf);
        Assert.True(Find("AllowBabyRespawns", rules).activeSelf);

        // One Next click moves the mode picker from Classic to Point Party. After one frame, both
        // the label and the room's GAMEMODE_NAME custom property carry the new name.
        UIInput.Click(Find("Next", Find("Gamemode", rules).transform));
        EngineLoop.Step();
        Assert.Equal("Point Party", Selected("Gamemode", rules));
        Assert.Equal("Point Party", PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.GAMEMODE_NAME]);
        Slide("TimeLimitSlider", rules, 7);
        Slide("BabyHealth", rules, 150);
        UIInput.Click(Find("AllowBabyRespawns", rules));
        // One Next on the perks picker yields BuffOption.Off. One Next on the camera picker yields
        // "First Person Only".
        UIInput.Click(Find("Next", Find("Perks", rules).transform));
        UIInput.Click(Find("Next", Find("CameraMode", rules).transform));
        EngineLoop.Step();
        Assert.Equal("First Person Only", Selected("CameraMode", rules));

        var sent = Sent();
        Assert.Equal("Point Party", sent.GamemodeName);
        Assert.Equal(7, sent.Options.TimeLimit);
        Assert.Equal(150, sent.BonusGameOptions.BabyHealth);
        Assert.False(sent.Options.AllowBabyRespawns);
        Assert.Equal(Perk_ArrowSelection.BuffOption.Off, sent.Options.perks);
        // 1000 is Point Party's starting points-to-win, which this test leaves untouched.
        Assert.Equal(1000, sent.Options.pointsToWin);

        StartMatch(rules);
        // The Point Party choice runs as a Mayhem_Gamemode instance.
        Assert.IsType<Mayhem_Gamemode>(GameMode.instance);
        Assert.Equal(7, GameMode.instance.TotalMinutes());
        Assert.Equal(Perk_ArrowSelection.BuffOption.Off, GameMode.instance.PerksAllowed);
        Assert.Equal(CameraMode_ArrowSelection.GamemodeCameraOptions.First_Person_Only, GameMode.AllowedCameraMode);
        Assert.False(GameMode.instance.Settings.Options.AllowBabyRespawns);
        // BabyHealth belongs to the bonus options rather than Options, yet it still becomes the
        // lone character's maxHealth of 150.
        Assert.Equal(150, Assert.Single(Character.ActiveCharacters).stats.maxHealth);
    }

    [Fact]
    public void PointPartysRulesSetItsPartyPointsAndFreeForAllAndBackShowsItInTheLobby()
    {
        var rules = OpenLobbyMenu<GameRules_Menu>("GameRules");
        UIInput.Click(Find("Next", Find("Gamemode", rules).transform));
        EngineLoop.Step();
        // Switching to Point Party shows its points slider at 1000 and the "XPointsWins" element.
        Assert.Equal(1000, Find("PointsToWin", rules).GetComponent<Slider>().value);
        Assert.True(Find("XPointsWins", rules).activeSelf);
        Slide("PointsToWin", rules, 2500);
        UIInput.Click(Find("FreeForAll", rules));
        EngineLoop.Step();
        Assert.Equal(2500, Sent().Options.pointsToWin);
        Assert.True(Sent().Options.IsFreeForAll);
        // The lobby's gamemode_name label shows the mode chosen in the sub-menu once the lobby is
        // back.
        UIInput.Click(Find("Back", rules));
        Assert.True(Engine.StepUntil(() => Find<Online_Lobby>().Menu.IsOpen));
        Assert.Equal("Point Party", Find("gamemode_name", Find<Online_Lobby>()).GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void MapSettingsTurnARoomOffAndSetNightAndTheHeatWaveForTheMatch()
    {
        var settings = OpenLobbyMenu<MapSettings_Menu>("MapSettings");
        var layout = settings.GetComponentInChildren<MapLayout>();
        // Map buttons are found by room name in the MapLayout. The Kitchen button maps to
        // rooms[1], and clicking it turns that room off in ActiveSettings and in the serialized
        // JSON.
        UIInput.Click(Find("Kitchen", layout));
        EngineLoop.Step();
        Assert.False(MapSettings.instance.ActiveSettings.rooms[1].isOn);
        Assert.Contains("\"isOn\": false", (string)Host.Scenes.Get(MapSettings.instance, "serializedJSON"));
        // Unlike the Kitchen click, the Nursery click leaves rooms[0] and map button 0 on.
        UIInput.Click(Find("Nursery", layout));
        EngineLoop.Step();
        Assert.True(MapSettings.instance.ActiveSettings.rooms[0].isOn);
        Assert.True(layout.mapButtons[0].isOn);

        // One Next on time of day gives Nighttime. Three Next clicks on weather reach "Heatwave".
        UIInput.Click(Find("Next", Find("TimeOfDay", settings).transform));
        for (int i = 0; i < 3; i++)
        {
            UIInput.Click(Find("Next", Find("Weather", settings).transform));
        }
        EngineLoop.Step();
        Assert.Equal("Heatwave", Selected("Weather", settings));
        Assert.Equal(TimeOfDay_Data.TimeOfDay.Nighttime, Sent().MapOptions.timeOfDay);
        Assert.Equal(Weather.WeatherType.Heatwave, Sent().MapOptions.weather);

        StartMatch(settings);
        // In the match the turned-off room is Disabled, the skybox is the night one, and the map's
        // weather is the heatwave.
        Assert.Equal(Room.RoomState.Disabled, Map.instance.rooms[1]._RoomState);
        Assert.Equal(Room.RoomState.Enabled, Map.instance.rooms[0]._RoomState);
        Assert.Equal("NighttimeSky", RenderSettings.skybox.name);
        Assert.Equal(Weather.WeatherType.Heatwave, Map.Weather.type);
        var baby = Assert.Single(Character.ActiveCharacters);
        // Indoors the baby has no HeatWave_Buff. Three frames after moving to the Yard it has one,
        // and 100 frames later its health is below its maximum.
        Assert.False(baby.buffManager.ContainsBuff(typeof(HeatWave_Buff)));
        baby.SetPosition(Find("Yard", Map.instance).transform.position);
        EngineLoop.Step(3);
        Assert.True(baby.buffManager.ContainsBuff(typeof(HeatWave_Buff)));
        EngineLoop.Step(100);
        Assert.True(baby.stats.health < baby.stats.maxHealth);
    }

    [Fact]
    public void ItemRulesLeaveOnlyTheChosenItemToTheMatchSpawners()
    {
        var items = OpenLobbyMenu<ItemRules_Menu>("ItemRules");
        // Only active buttons count, because the lobby lists the three items Book, Hammer and
        // Toaster in that order.
        var buttons = items.GetComponentsInChildren<ItemToggleButton>().Where(b => b.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { "Book", "Hammer", "Toaster" }, buttons.Select(b => b.ItemName));
        Assert.Equal("Medium", Selected("AllItems", items));

        // The all-items picker starts at "Medium", and two Previous clicks reach "Off", which sets
        // every item's rate to Off before the Hammer button is clicked.
        UIInput.Click(Find("Previous", Find("AllItems", items).transform));
        UIInput.Click(Find("Previous", Find("AllItems", items).transform));
        EngineLoop.Step();
        Assert.Equal("Off", Selected("AllItems", items));
        // Clicking the Hammer button raises only that item to High. GetItemWeight then gives 4 for
        // it and 0 for the two items left Off.
        UIInput.Click(buttons[1].gameObject);
        EngineLoop.Step();
        var rates = ItemSpawner.instance.CurrentSettings.itemSettings.Select(s => s.spawnRate);
        Assert.Equal(new[] { ItemSpawner.ItemSpawnRate.Off, ItemSpawner.ItemSpawnRate.High, ItemSpawner.ItemSpawnRate.Off }, rates);
        Assert.Equal(new[] { 0, 4, 0 }, ItemSpawner.instance.MasterItemList.itemResourceData.Select(ItemSpawner.GetItemWeight));
        // JsonUtility writes enum fields as integers, so the serialized settings are checked for a
        // numeric spawnRate.
        Assert.Contains("\"spawnRate\": 3", (string)Host.Scenes.Get(ItemSpawner.instance, "serializedJSON"));

        StartMatch(items);
        // The character is placed at (-1, 0.5, 0), and pressing Interact there makes the match's
        // spawners produce items.
        WorldTests.Place(Assert.Single(Character.ActiveCharacters), new Vector3(-1, 0.5f, 0));
        Rewired.ReInput.PressButton(0, "Interact");
        EngineLoop.Step(2);
        // Unity names instantiated copies with a "(Clone)" suffix. Characters are excluded because
        // they also derive from Item.
        var spawned = Object.FindObjectsOfType<Item>().Where(i => !(i is Character) && i.name.EndsWith("(Clone)")).Select(i => i.name).ToArray();
        Assert.NotEmpty(spawned);
        Assert.All(spawned, n => Assert.Equal("Hammer(Clone)", n));
        // Spawning item 0 (Book, set to Off) directly is refused, and SpawnItem returns -1.
        Assert.Equal(-1, ItemSpawner.SpawnItem(ItemSpawner.instance.GetData(0), Vector3.zero, Quaternion.identity, PhotonNetwork.MasterClient));
    }

    [Fact]
    public void RespawnTimeAndPointsShowOnlyWhileSomeoneRespawns()
    {
        var rules = OpenLobbyMenu<GameRules_Menu>("GameRules");
        // Baby respawns start off, yet the respawn time is shown because daddy respawns are still
        // on.
        Assert.False(GamemodeSettings.instance.ActiveSettings.Options.AllowBabyRespawns);
        Assert.True(Find("RespawnTime", rules).activeSelf);
        // With both respawn toggles off, the respawn time and points-to-win controls are hidden.
        // Turning baby respawns on shows both again.
        UIInput.Click(Find("AllowDaddyRespawns", rules));
        EngineLoop.Step();
        Assert.False(Find("RespawnTime", rules).activeSelf);
        Assert.False(Find("PointsToWin", rules).activeSelf);
        UIInput.Click(Find("AllowBabyRespawns", rules));
        EngineLoop.Step();
        Assert.True(Find("RespawnTime", rules).activeSelf);
        Assert.True(Find("PointsToWin", rules).activeSelf);
    }

    [Fact]
    public void ItemSearchShowsTheMatchingItemsAndClearShowsAll()
    {
        var items = OpenLobbyMenu<ItemRules_Menu>("ItemRules");
        // Setting TMP_InputField.text raises its value-changed event, so the filter runs. "HAM"
        // matches "Hammer", so matching ignores case.
        Find("Search", items).GetComponent<TMP_InputField>().text = "HAM";
        EngineLoop.Step();
        // Filtered-out buttons are inactive, and GetComponentsInChildren without true leaves them
        // out.
        Assert.Equal(new[] { "Hammer" }, items.GetComponentsInChildren<ItemToggleButton>().Select(b => b.ItemName));
        Assert.True(Find("ClearSearch", items).activeSelf);
        UIInput.Click(Find("ClearSearch", items));
        EngineLoop.Step();
        Assert.Equal(3, items.GetComponentsInChildren<ItemToggleButton>().Length);
        Assert.False(Find("ClearSearch", items).activeSelf);
    }

    /// <summary>A joiner starts from the defaults; the host's RPCs to it (SyncSettingsToPlayer) bring the host's rules, and its open menus redraw.</summary>
    [Fact]
    public void AJoinerTakesTheHostsRulesMapAndItemsAndItsMenuShowsThem()
    {
        var rules = OpenLobbyMenu<GameRules_Menu>("GameRules");
        UIInput.Click(Find("Next", Find("Gamemode", rules).transform));
        Slide("TimeLimitSlider", rules, 9);
        MapSettings.instance.SetRoom(1, false);
        ItemSpawner.instance.SetSpawnRate(0, ItemSpawner.ItemSpawnRate.Off);
        // The host's three JSON strings are captured after the changes, to be replayed later as if
        // sent by the host.
        string mode = (string)Host.Scenes.Get(GamemodeSettings.instance, "serialized_JSON");
        string map = (string)Host.Scenes.Get(MapSettings.instance, "serializedJSON");
        string items = (string)Host.Scenes.Get(ItemSpawner.instance, "serializedJSON");

        // The local state is put back to its starting values (Classic, a 5-minute limit, every
        // room on, item 0 at Medium), so that only the RPCs can bring the changes back.
        UIInput.Click(Find("Previous", Find("Gamemode", rules).transform));
        MapSettings.instance.InitializeFromMapData(MapSettings.instance.ReferenceData);
        ItemSpawner.instance.SetSpawnRate(0, ItemSpawner.ItemSpawnRate.Medium);
        EngineLoop.Step();
        Assert.Equal("Classic", Selected("Gamemode", rules));
        Assert.Equal(5, Find("TimeLimitSlider", rules).GetComponent<Slider>().value);

        var me = PhotonNetwork.LocalPlayer;
        // PUN's RPC with a Player target runs the method on that player, here the local client
        // acting as the joiner. The first argument of the mode and map calls names reference data
        // by resource path.
        GamemodeSettings.instance.photonView.RPC("SyncSettingsToPlayer", me, "Gamemodes/PointParty", mode);
        MapSettings.instance.photonView.RPC("SyncSettingsToPlayer", me, "Map/TheHouse_Data", map);
        ItemSpawner.instance.photonView.RPC("SyncSettingsToPlayer", me, items);
        // One frame is enough for the open rules menu to redraw with Point Party and a 9-minute
        // limit.
        EngineLoop.Step();
        Assert.Equal("Point Party", Selected("Gamemode", rules));
        Assert.Equal(9, Find("TimeLimitSlider", rules).GetComponent<Slider>().value);
        Assert.Equal("Point Party", GamemodeSettings.instance.ReferenceData.gamemodeSettings.GamemodeName);
        Assert.False(MapSettings.instance.ActiveSettings.rooms[1].isOn);
        Assert.True(MapSettings.instance.ActiveSettings.rooms[0].isOn);
        Assert.Equal(0, ItemSpawner.GetItemWeight(ItemSpawner.instance.GetData(0)));
    }

    [Fact]
    public void RainFallsInTheMatchAndItsAmbienceFollowsThePlayerOutside()
    {
        var settings = OpenLobbyMenu<MapSettings_Menu>("MapSettings");
        // One Next from the starting weather selects rain.
        UIInput.Click(Find("Next", Find("Weather", settings).transform));
        StartMatch(settings);
        var weather = Find<Weather>();
        Assert.True(Find("Rain", weather).activeInHierarchy);
        // AkSoundEngine keeps switch values keyed by switch group and game object, plus a list of
        // posted events. The weather object starts with the switch on "Inside" and posts the
        // heavy-rain ambience start.
        Assert.Equal("Inside", AkSoundEngine.Switches[("Inside_Outside", weather.gameObject)]);
        Assert.Contains(AkSoundEngine.Posted, p => p.Name == "Heavy_Rain_Ambience_Start");
        // Two frames after the character reaches the Yard, the switch reads "Outside".
        Assert.Single(Character.ActiveCharacters).SetPosition(Find("Yard", Map.instance).transform.position);
        EngineLoop.Step(2);
        Assert.Equal("Outside", AkSoundEngine.Switches[("Inside_Outside", weather.gameObject)]);
    }
}
