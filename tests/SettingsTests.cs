/*
 * Tests that drive the main menu's customization, audio, graphics, gameplay and controls menus,
 * and the save and achievement code behind them. They act through the UI or through party member
 * 0's GameSaveData, then check engine state, Steam achievements, Photon player properties and the
 * files written to the data folder. Most tests call Restart to boot again and check what is read
 * back. Steam tests set STEAM_ENABLED before Engine.Boot and clear it in finally. Control reads a
 * menu's private field by name through Host.Scenes.Get, so each test reaches the exact widget the
 * menu uses.
 */
using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVEREN;
using Xunit;
using static Host.Scenes;

/// <summary>Customization, progression and achievements, saves, and the settings menus.</summary>
public class SettingsTests
{
    /// <summary>
    /// Member is a property, so each read after Restart returns the new party's member 0 and never
    /// a stale one.
    /// </summary>
    static PartyMember Member => PartyManager.instance.PartyMembers[0];

    /// <summary>
    /// Searches every Transform in the scene, inactive ones included, by exact name, so the names
    /// used here must be unique across the whole scene.
    /// </summary>
    static GameObject Find(string name) => Object.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;

    /// <summary>
    /// The field's value is cast to T, so a field of another type throws InvalidCastException.
    /// </summary>
    static T Control<T>(Component menu, string field) where T : Component => (T)Get(menu, field);

    /// <summary>Clicks the main menu button that opens a menu and steps a frame.</summary>
    static void Open(string button)
    {
        UIInput.Click(Find(button));
        // One frame lets the opened menu activate before it is looked up.
        EngineLoop.Step();
    }

    /// <summary>Restarts the program on the same data folder: the save is read back by a new party member.</summary>
    internal static void Restart()
    {
        // Engine.Fresh is not called, so Boot finds the save files written before the restart.
        EngineLoop.Reset();
        Host.Scenes.Register();
        Engine.Boot();
    }

    // ---------- 18: customization ----------

    static GameObject Item(Customization_Menu menu, string name) =>
        menu.GetComponentsInChildren<Customization_Button>(true).First(b => b.gameObject.activeInHierarchy && b.SkinData.skinDisplayName == name).gameObject;

    [Fact]
    public void CustomizationEquipsThroughTheMenuAndClosingSaves()
    {
        // Fresh returns the data folder path, which is used later to locate the save file.
        string data = Engine.Fresh();
        Engine.Boot();
        Open("CustomizeButton");
        var menu = Object.FindObjectsOfType<Customization_Menu>().Single();

        // Each category button fills the grid with that category's items. Item then picks the
        // active button whose display name matches.
        UIInput.Click(Control<WELVERENButton>(menu, "dadHat_button").gameObject);
        UIInput.Click(Item(menu, "Cone Hat"));
        UIInput.Click(Control<WELVERENButton>(menu, "babyGlasses_button").gameObject);
        UIInput.Click(Item(menu, "8-Bit Glasses"));
        UIInput.Click(Control<WELVERENButton>(menu, "babySkin_button").gameObject);
        UIInput.Click(Item(menu, "Tree Baby"));
        UIInput.Click(Control<WELVERENButton>(menu, "dadPerk_button").gameObject);
        // Perks are chosen in order, Deft Daddy then Trashy Daddy. The save then holds 1 in the
        // first perk slot and -1 in the second.
        UIInput.Click(menu.GetComponentsInChildren<Perk_Button>().First(b => b.PerkData.PerkName == "Deft Daddy").gameObject);
        UIInput.Click(menu.GetComponentsInChildren<Perk_Button>().First(b => b.PerkData.PerkName == "Trashy Daddy").gameObject);
        Control<WELVERENSlider>(menu, "daddySkinColor").Slider.value = 0.8f;
        var name = Control<TMPro.TMP_InputField>(menu, "playerName_input");
        // The name reaches Member.WELVEREN_Name through submitting the field, so the select, text
        // and submit steps go together.
        UIInput.Select(name.gameObject);
        name.text = "Big Tester";
        UIInput.Submit(name.gameObject);

        var save = Member.GameSaveData.CustomizationSave;
        Assert.Equal("Cone Hat", save.dadHatName);
        Assert.Equal("8-Bit Glasses", save.babyGlassesName);
        Assert.Equal("Tree Baby", save.babySkinName);
        Assert.Equal(1, save.daddyPerkOne);
        Assert.Equal(-1, save.daddyPerkTwo);
        Assert.Equal(0.8f, save.daddySkinColor);
        Assert.Equal("Big Tester", Member.WELVEREN_Name);

        // Ninety frames cover the closing of the menu. By then the save file has been written and
        // the local Photon player's properties updated.
        UIInput.Click(Find("Customization").transform.Find("Back").gameObject);
        EngineLoop.Step(90);
        Assert.False(menu.gameObject.activeInHierarchy);
        // Saves are JSON files in the data folder's Saves directory, named by the member's SaveId
        // with a .txt extension.
        var saved = JsonUtility.FromJson<GameSaveData>(File.ReadAllText(Path.Combine(data, "Saves", Member.SaveId + ".txt")));
        Assert.Equal("Cone Hat", saved.CustomizationSave.dadHatName);
        Assert.Equal(1, saved.CustomizationSave.daddyPerkOne);
        var props = PhotonNetwork.LocalPlayer.CustomProperties;
        // Each player property key is an array indexed by party member, and member 0 uses index 0.
        Assert.Equal("Cone Hat", props[NetworkPlayers.PlayerProperties.DaddyHats[0]]);
        Assert.Equal("8-Bit Glasses", props[NetworkPlayers.PlayerProperties.BabyGlass[0]]);
        Assert.Equal(1, props[NetworkPlayers.PlayerProperties.DAD_PERK_ONE[0]]);
        Assert.Equal(0.8f, props[NetworkPlayers.PlayerProperties.DaddySkinColor[0]]);
    }

    [Fact]
    public void HoveringAnItemShowsItsUnlockHintOrPreviewsItUntilLeft()
    {
        Engine.Fresh();
        Engine.Boot();
        Open("CustomizeButton");
        var menu = Object.FindObjectsOfType<Customization_Menu>().Single();
        UIInput.Click(Control<WELVERENButton>(menu, "dadHat_button").gameObject);
        // Hovering a locked item puts its "TO UNLOCK:" hint in the description.
        UIInput.Hover(Item(menu, "Crown"));
        Assert.StartsWith("TO UNLOCK:", Control<TMPro.TextMeshProUGUI>(menu, "skin_description").text);
        string hat = Member.GameSaveData.CustomizationSave.dadHatName;
        // Hovering an unlocked item equips it in the save as a preview. Leaving it restores the
        // hat recorded before the hover.
        UIInput.Hover(Item(menu, "Cone Hat"));
        Assert.Equal("Cone Hat", Member.GameSaveData.CustomizationSave.dadHatName);
        UIInput.Exit(Item(menu, "Cone Hat"));
        Assert.Equal(hat, Member.GameSaveData.CustomizationSave.dadHatName);
    }

    // ---------- 19: progression and achievements ----------

    [Fact]
    public void StatsUnlockItemsAndAchievementsReachSteamAndTheSave()
    {
        Engine.Fresh();
        // The variable is set before Engine.Boot and cleared in finally, so a failing assertion
        // cannot leave Steam on for later tests.
        System.Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        try
        {
            Engine.Boot();
            var profile = Member.GameSaveData.profileSave;
            profile.AddToStat(Member, ProfileSave.StatId.Daddy_Wins, 3);
            profile.AddToStat(Member, ProfileSave.StatId.Daddy_Wins, 1);
            Assert.Equal(4, profile.GetStatValue(ProfileSave.StatId.Daddy_Wins));
            Assert.Contains("I'm Your Daddy", Steamworks.SteamUserStats.Achievements);

            Open("CustomizeButton");
            var menu = Object.FindObjectsOfType<Customization_Menu>().Single();
            // At 4 wins, clicking Tree Daddy leaves the skin on OG Daddy. At 5 it equips, so the
            // unlock needs more than 4 wins and at most 5.
            UIInput.Click(Control<WELVERENButton>(menu, "dadSkin_button").gameObject);
            UIInput.Click(Item(menu, "Tree Daddy"));
            Assert.Equal("OG Daddy", Member.GameSaveData.CustomizationSave.dadSkinName);
            profile.SetStat(Member, ProfileSave.StatId.Daddy_Wins, 5);
            // ActivateForPartyMember rebuilds the menu for the member, so the button reflects the
            // new stat.
            menu.ActivateForPartyMember(Member);
            UIInput.Click(Control<WELVERENButton>(menu, "dadSkin_button").gameObject);
            UIInput.Click(Item(menu, "Tree Daddy"));
            Assert.Equal("Tree Daddy", Member.GameSaveData.CustomizationSave.dadSkinName);

            // Achievement stats also add up: 3 drinks do not unlock "Life's A Bleach", and 3 + 2 =
            // 5 do.
            WELVERENAchievementManager.IncrementStatForAchievement(Member, "Life's A Bleach", ProfileSave.AchievementStatId.Bleach_Drank, 3);
            Assert.DoesNotContain("Life's A Bleach", Steamworks.SteamUserStats.Achievements);
            WELVERENAchievementManager.IncrementStatForAchievement(Member, "Life's A Bleach", ProfileSave.AchievementStatId.Bleach_Drank, 2);
            Assert.Contains("Life's A Bleach", Steamworks.SteamUserStats.Achievements);
            Member.SaveGame();
            EngineLoop.Step(2);

            Restart();
            // After the restart the test waits for the Steam cloud save to reach Idle before
            // reading stats. Adding 0 makes IncrementAchievementStat return the stored count, 5.
            Assert.True(Engine.StepUntil(() => ((SteamPartyMember)Member).CloudSaveState == SteamPartyMember.CloudSave.Idle));
            Assert.Equal(5, Member.GameSaveData.profileSave.GetStatValue(ProfileSave.StatId.Daddy_Wins));
            Assert.Equal(5, Member.GameSaveData.profileSave.IncrementAchievementStat(Member, ProfileSave.AchievementStatId.Bleach_Drank, 0));
            Assert.Contains("I'm Your Daddy", Steamworks.SteamUserStats.Achievements);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
        }
    }

    [Fact]
    public void OnlyPartyMemberZeroUnlocksOnSteam()
    {
        Engine.Fresh();
        System.Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        try
        {
            Engine.Boot();
            // A second member joins at index 1. Its stats and its count of 9 are still stored, but
            // no achievement reaches Steam.
            PartyManager.instance.AddPartyMember(1);
            EngineLoop.Step();
            var second = PartyManager.instance.PartyMembers[1];
            second.GameSaveData.profileSave.AddToStat(second, ProfileSave.StatId.Baby_Wins, 1);
            WELVERENAchievementManager.IncrementStatForAchievement(second, "Doctor Daddy", ProfileSave.AchievementStatId.Pills_Fed, 9);
            Assert.Empty(Steamworks.SteamUserStats.Achievements);
            Assert.Equal(9, second.GameSaveData.profileSave.IncrementAchievementStat(second, ProfileSave.AchievementStatId.Pills_Fed, 0));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
        }
    }

    // ---------- 20: saves ----------

    [Fact]
    public void EveryPartOfTheSaveHoldsAfterARestart()
    {
        string data = Engine.Fresh();
        Engine.Boot();
        var save = Member.GameSaveData;
        // Each save section gets one change so a single restart covers them all.
        save.profileSave.SetStat(Member, ProfileSave.StatId.TOILET_PLUNGED, 7);
        save.profileSave.BlockPlayer(Member, "STEAM42");
        save.GameplaySave.SetHUDScale(80);
        save.GraphicsSave.SetTextureQuality(2);
        save.AudioSave.SetMusicVolume(30);
        save.CustomizationSave.SetBabyHat("Crown");
        save.keyboardControls.SetSensitivity(2.5f);
        save.gamepadControls.InvertY(true);
        // The look sensitivity passed as 80f reads back after the restart as 0.8, a hundredth of
        // it.
        save.MobileControls = new MobileControlsSave(new System.Collections.Generic.List<RectTransform>(), true, true, 80f);
        save.SetLastGamemode("Mayhem");
        save.SelectedRegion = "eu";
        Member.SaveGame();
        string file = Path.Combine(data, "Saves", Member.SaveId + ".txt");
        Assert.True(File.Exists(file));

        Restart();
        save = Member.GameSaveData;
        Assert.Equal(7, save.profileSave.GetStatValue(ProfileSave.StatId.TOILET_PLUNGED));
        Assert.True(save.profileSave.IsBlocked("STEAM42"));
        Assert.Equal(80, save.GameplaySave.HUDScale);
        Assert.Equal(2, save.GraphicsSave.textureQuality);
        Assert.Equal(30, save.AudioSave.musicVolume);
        Assert.Equal("Crown", save.CustomizationSave.babyHatName);
        Assert.Equal(2.5f, save.keyboardControls.mouseSensitivity);
        Assert.True(save.gamepadControls.invertY);
        Assert.Equal(0.8f, save.MobileControls.LookSensitivity);
        Assert.True(save.MobileControls.Flipped);
        Assert.Equal("Mayhem", save.LastLocalGameMode);
        Assert.Equal("eu", save.SelectedRegion);
    }

    [Fact]
    public void WithSteamTheSaveGoesToRemoteStorageAndComesBack()
    {
        string data = Engine.Fresh();
        System.Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        try
        {
            Engine.Boot();
            Member.GameSaveData.CustomizationSave.SetDadGlasses("8-Bit Glasses");
            Member.SaveGame();
            EngineLoop.Step(2);
            // With Steam on, the save is written to SteamRemoteStorage under the bare SaveId and
            // not as a STEAM file in Saves.
            Assert.True(File.Exists(Path.Combine(data, "SteamRemoteStorage", Member.SaveId)));
            Assert.False(Directory.Exists(Path.Combine(data, "Saves")) && Directory.GetFiles(Path.Combine(data, "Saves"), "STEAM*").Length > 0);

            Restart();
            // StepUntil is used because the loaded customization is not yet in place when Boot
            // returns.
            Assert.True(Engine.StepUntil(() => Member.GameSaveData.CustomizationSave.dadGlassesName == "8-Bit Glasses"));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
        }
    }

    [Fact]
    public void ASaveThatIsNotJsonEndsInTheFileNotFoundPrompt()
    {
        string data = Engine.Fresh();
        Engine.Boot();
        string file = Path.Combine(data, "Saves", Member.SaveId + ".txt");
        // The save file is overwritten with text that JsonUtility cannot parse.
        File.WriteAllText(file, "{ this is not json");

        Restart();
        // Within 60 frames the main prompt opens titled "File not found", and customization falls
        // back to the starting "OG Baby" skin.
        Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting, 60));
        Assert.Equal("File not found", Object.FindObjectsOfType<WELVERENPromptMenu>().First(p => p.name == "MainPrompt").title.text);
        Assert.Equal("OG Baby", Member.GameSaveData.CustomizationSave.babySkinName);
    }

    // ---------- 21: audio ----------

    static float Rtpc(string name) => AkSoundEngine.RTPCs[(name, null)];

    [Fact]
    public void AudioMenuSetsTheWwiseLevelsAndTheSaveKeepsThem()
    {
        Engine.Fresh();
        Engine.Boot();
        Open("AudioButton");
        var menu = Object.FindObjectsOfType<Audio_Menu>().Single();
        // With master 80, music 40 and effects 90, the music level becomes 40 × 80 / 100 = 32 and
        // the effects level 90 × 80 / 100 = 72, so both are scaled by master.
        Control<WELVERENSlider>(menu, "master_slider").Slider.value = 80;
        Control<WELVERENSlider>(menu, "music_slider").Slider.value = 40;
        Control<WELVERENSlider>(menu, "sfx_slider").Slider.value = 90;
        UIInput.Click(Control<WELVERENToggle>(menu, "classicMusic_toggle").gameObject);
        Assert.Equal(80, Rtpc("master_volume"));
        Assert.Equal(32, Rtpc("music_volume"));
        Assert.Equal(72, Rtpc("sfx_volume"));
        Assert.True(Member.GameSaveData.AudioSave.ClassicMusic);
        UIInput.Click(menu.transform.Find("Save").gameObject);
        UIInput.Click(menu.transform.Find("Back").gameObject);
        EngineLoop.Step(90);

        Restart();
        Assert.Equal(80, Rtpc("master_volume"));
        Assert.Equal(32, Rtpc("music_volume"));
        Assert.True(Member.GameSaveData.AudioSave.ClassicMusic);
        // A second member's saved master volume of 10 leaves the global level at 80, so only
        // member 0's audio settings drive it.
        PartyManager.instance.AddPartyMember(1);
        EngineLoop.Step();
        PartyManager.instance.PartyMembers[1].GameSaveData.AudioSave.masterVolume = 10;
        PartyManager.instance.PartyMembers[1].SaveGame();
        Assert.Equal(80, Rtpc("master_volume"));
    }

    [Fact]
    public void ClosingAudioWithoutSavingRevertsTheChanges()
    {
        Engine.Fresh();
        Engine.Boot();
        Open("AudioButton");
        var menu = Object.FindObjectsOfType<Audio_Menu>().Single();
        // A changed slider shows the save_changes object. Back without Save returns the music
        // volume to its starting 50.
        Control<WELVERENSlider>(menu, "music_slider").Slider.value = 10;
        EngineLoop.Step();
        Assert.True(((GameObject)Get(menu, "save_changes")).activeSelf);
        UIInput.Click(menu.transform.Find("Back").gameObject);
        Assert.Equal(50, Member.GameSaveData.AudioSave.musicVolume);
    }

    // ---------- 22: graphics ----------

    [Fact]
    public void GraphicsMenuDrivesScreenQualityEffectsAndPhysicsAndIsSaved()
    {
        Engine.Fresh();
        Engine.Boot();
        Open("GraphicsButton");
        var menu = Object.FindObjectsOfType<Graphics_Menu>().Single();
        // One arrow click per picker: the next resolution has width 800, the previous screen mode
        // is exclusive full screen, the next texture quality halves textures once, and the
        // previous shadow option disables shadows.
        UIInput.Click(Control<ResolutionSelection>(menu, "resolution_selection").transform.Find("Next").gameObject);
        UIInput.Click(Control<ScreenModeSelection>(menu, "screen_mode_selection").transform.Find("Previous").gameObject);
        UIInput.Click(Control<TextureQualitySelect>(menu, "texture_quality_selection").transform.Find("Next").gameObject);
        UIInput.Click(Control<ShadowSelect>(menu, "shadow_selection").transform.Find("Previous").gameObject);
        UIInput.Click(Control<PhysicsFramerate>(menu, "physics_selection").transform.Find("Next").gameObject);
        Control<WELVERENSlider>(menu, "resolution_scale").Slider.value = 150;
        UIInput.Click(Control<WELVERENToggle>(menu, "bloom_toggle").gameObject);
        UIInput.Click(Control<WELVERENToggle>(menu, "vsync_toggle").gameObject);

        Assert.Equal(800, Screen.width);
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
        Assert.Equal(1, QualitySettings.masterTextureLimit);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(150, QualitySettings.resolutionScalingFixedDPIFactor);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.False(PPFXProfiles.GetPPFXProfile(0).bloom.enabled);
        UIInput.Click(menu.transform.Find("Save").gameObject);
        // The physics rate applies only after Save. Its next option gives a fixed step of 1.5 / 60
        // = 0.025 seconds, compared to four decimal places.
        Assert.Equal(1.5f / 60, Time.fixedDeltaTime, 4);

        Restart();
        Assert.Equal(800, Screen.width);
        Assert.Equal(1, QualitySettings.masterTextureLimit);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(150, QualitySettings.resolutionScalingFixedDPIFactor);
        Assert.False(PPFXProfiles.GetPPFXProfile(0).bloom.enabled);
        Assert.Equal(1.5f / 60, Time.fixedDeltaTime, 4);
        // The split-screen mode was not touched and stays Horizontal.
        Assert.Equal(GraphicsSave.SplitscreenMode.Horizontal, Member.GameSaveData.GraphicsSave.splitscreenMode);
    }

    // ---------- 23: gameplay and HUD ----------

    [Fact]
    public void GameplaySettingsReachTheHudAndPingWarningAndAreSaved()
    {
        NetworkTests.Online();
        int updates = 0;
        // Counts the static event so the test can show that the slider and toggle changes do not
        // raise it and only Save does, once.
        GameplaySave.OnGamePlaySaveUpdated counted = id => updates++;
        GameplaySave.OnLocalGamePlaySaveUpdatedOrLoaded += counted;
        // PHOTON_PING_MS sets the ping the match reports to 500 ms, above the 400 ms warning limit
        // set below.
        System.Environment.SetEnvironmentVariable("PHOTON_PING_MS", "500");
        try
        {
            Open("GameplayButton");
            var menu = Object.FindObjectsOfType<GameplaySettings_Menu>().Single();
            Control<WELVERENSlider>(menu, "uiScaling_slider").Slider.value = 100;
            Control<WELVERENSlider>(menu, "pingWarning_slider").Slider.value = 400;
            UIInput.Click(Control<WELVERENToggle>(menu, "chat").gameObject);
            UIInput.Click(Control<WELVERENToggle>(menu, "crossPlatform").gameObject);
            UIInput.Click(Control<WELVERENToggle>(menu, "statNumbers").gameObject);
            UIInput.Click(menu.transform.Find("Save").gameObject);
            Assert.Equal(1, updates);
            UIInput.Click(menu.transform.Find("Back").gameObject);

            // In a match, the player's HUD is scaled by the setting and warns of the ping above the limit.
            NetworkTests.CreateCustomGame("Room");
            UIInput.Click(Object.FindObjectsOfType<Online_Lobby>().Single().transform.Find("StartGame").gameObject);
            Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 900));
            EngineLoop.Step();
            var hud = Character.ActiveCharacters.Single().PlayerHUD;
            // A HUD scale of 100 gives the player HUD's CanvasScaler a reference resolution of 400
            // by 300.
            Assert.Equal(new Vector2(400, 300), hud.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution);
            Assert.True(hud.pingDisplay.gameObject.activeSelf);
            Assert.Equal("500 ms", hud.pingDisplay.pingText.text);
        }
        finally
        {
            // The handler is removed from the static event in finally so the counter does not
            // outlive the test.
            GameplaySave.OnLocalGamePlaySaveUpdatedOrLoaded -= counted;
            System.Environment.SetEnvironmentVariable("PHOTON_PING_MS", null);
        }

        Restart();
        var save = Member.GameSaveData.GameplaySave;
        // The three clicked toggles read back false, while tooltips, never clicked, stay true.
        Assert.Equal(100, save.HUDScale);
        Assert.Equal(400, save.showPingMin);
        Assert.False(save.showChat);
        Assert.False(save.crossPlayEnabled);
        Assert.False(save.ShowStatNumbers);
        Assert.True(save.showToolTips);
    }

    [Fact]
    public void ClosingTheGameplayMenuKeepsTheCameraModeTheGameChose()
    {
        Engine.Fresh();
        Engine.Boot();
        // The camera mode is set directly, and opening then closing the menu must leave it
        // unchanged.
        Member.GameSaveData.GameplaySave.SetFirstPersonMode(false);
        Open("GameplayButton");
        UIInput.Click(Find("Gameplay").transform.Find("Back").gameObject);
        Assert.False(Member.GameSaveData.GameplaySave.firstPersonMode);
    }

    [Fact]
    public void OlderToggleOptionsKeepTheirPlayerPrefsKeys()
    {
        Engine.Fresh();
        Engine.Boot();
        // Options is created with new and its Awake is called by hand, so the toggles load from
        // PlayerPrefs as they would on a component.
        var options = new Options { gameplay = new GameplayOptions() };
        options.Awake();
        Assert.True(options.gameplay.preferWide.isOn);
        // Set writes the toggle to its PlayerPrefs key at once ("PreferWide" becomes 0).
        // PlayerPrefs.Save writes it to disk so it survives the restart.
        options.gameplay.preferWide.Set(false);
        Assert.Equal(0, PlayerPrefs.GetInt("PreferWide"));
        PlayerPrefs.Save();

        Restart();
        options = new Options { gameplay = new GameplayOptions() };
        options.Awake();
        Assert.False(options.gameplay.preferWide.isOn);
        Assert.True(options.gameplay.useBlackBars.isOn);
        // Reset restores the defaults, turning preferWide back on.
        options.Reset();
        Assert.True(options.gameplay.preferWide.isOn);
    }

    // ---------- 24: controls ----------

    static string Key(Controls_Menu menu, string action) => menu.transform.Find(action + "/Key").GetComponent<TMPro.TextMeshProUGUI>().text;

    /// <summary>
    /// Looks up the element bound to the named action in the controller's Default/Default map, e.g.
    /// "Space" for Jump on the keyboard.
    /// </summary>
    static string Bound(Rewired.Controller controller, string action) =>
        Member.RewiredPlayer.controllers.maps.GetMap(controller, "Default", "Default").AllMaps.First(m => m.actionDescriptiveName == action).elementIdentifierName;

    [Fact]
    public void KeyboardRebindListensForTheNextKeyReplacesTheConflictAndHoldsAfterARestart()
    {
        Engine.Fresh();
        Engine.Boot();
        Open("KeyboardControlsButton");
        var menu = Object.FindObjectsOfType<KeyboardControls_Menu>().Single();
        Assert.Equal("Space", Key(menu, "Jump"));
        // Clicking an action row enters listening mode, and the next key tapped becomes its
        // binding.
        UIInput.Click(menu.transform.Find("Jump").gameObject);
        EngineLoop.Step();
        Assert.True(menu.transform.Find("Listening").gameObject.activeSelf);
        Input.TapKey(KeyCode.C);
        EngineLoop.Step(2);
        Assert.Equal("C", Key(menu, "Jump"));
        // C was Crouch's key, so Crouch loses its binding and its row shows the "MISSING" label.
        // After the restart the keyboard map has no Crouch entry at all.
        Assert.Equal("MISSING", Key(menu, "Crouch"));
        Control<WELVERENSlider>(menu, "aim_sensitivity").Slider.value = 2.5f;
        UIInput.Click(Control<WELVERENToggle>(menu, "invert_y").gameObject);
        UIInput.Click(menu.transform.Find("Save").gameObject);
        UIInput.Click(menu.transform.Find("Back").gameObject);
        EngineLoop.Step(90);

        Restart();
        var keyboard = Member.RewiredPlayer.controllers.Keyboard;
        Assert.Equal("C", Bound(keyboard, "Jump"));
        Assert.DoesNotContain(Member.RewiredPlayer.controllers.maps.GetMap(keyboard, "Default", "Default").AllMaps, m => m.actionDescriptiveName == "Crouch");
        Assert.Equal(2.5f, Member.GameSaveData.keyboardControls.mouseSensitivity);
        Assert.True(Member.GameSaveData.keyboardControls.invertY);

        Open("KeyboardControlsButton");
        menu = Object.FindObjectsOfType<KeyboardControls_Menu>().Single();
        // RestoreDefaults applies at once, without Save: Space and C return, sensitivity goes back
        // to 1 and invert Y is off.
        UIInput.Click(menu.transform.Find("RestoreDefaults").gameObject);
        Assert.Equal("Space", Bound(keyboard, "Jump"));
        Assert.Equal("C", Bound(keyboard, "Crouch"));
        Assert.Equal("Space", Key(menu, "Jump"));
        Assert.Equal(1f, Member.GameSaveData.keyboardControls.mouseSensitivity);
        Assert.False(Member.GameSaveData.keyboardControls.invertY);
    }

    [Fact]
    public void GamepadRebindTakesTheNextButtonAndHoldsAfterARestart()
    {
        Engine.Fresh();
        // The pad is connected before Boot so that member 0 has a joystick and the menu does not
        // report no controller.
        var pad = Rewired.ReInput.ConnectJoystick();
        Engine.Boot();
        Open("GamepadControlsButton");
        var menu = Object.FindObjectsOfType<GamepadControls_Menu>().Single();
        Assert.False(menu.NoController);
        Assert.Equal("A", Key(menu, "Jump"));
        UIInput.Click(menu.transform.Find("Jump").gameObject);
        // Y was Dance's button, so Dance loses its binding when Jump takes it.
        pad.Press("Y");
        EngineLoop.Step(2);
        Assert.Equal("Y", Key(menu, "Jump"));
        Assert.Equal("MISSING", Key(menu, "Dance"));
        Control<WELVERENSlider>(menu, "aim_sensitivity").Slider.value = 5;
        UIInput.Click(menu.transform.Find("Save").gameObject);

        // Restart's steps are written out here so the pad can be connected again between
        // registration and boot.
        EngineLoop.Reset();
        Host.Scenes.Register();
        pad = Rewired.ReInput.ConnectJoystick();
        Engine.Boot();
        Assert.Equal("Y", Bound(pad, "Jump"));
        Assert.Equal(5f, Member.GameSaveData.gamepadControls.mouseSensitivity);
        Open("GamepadControlsButton");
        menu = Object.FindObjectsOfType<GamepadControls_Menu>().Single();
        UIInput.Click(menu.transform.Find("RestoreDefaults").gameObject);
        Assert.Equal("A", Bound(pad, "Jump"));
        // The gamepad's default sensitivity is 3, unlike the keyboard's 1.
        Assert.Equal(3f, Member.GameSaveData.gamepadControls.mouseSensitivity);
    }

    [Fact]
    public void GamepadMenuWithoutAPadShowsTheNoControllerNotice()
    {
        Engine.Fresh();
        Engine.Boot();
        Open("GamepadControlsButton");
        var menu = Object.FindObjectsOfType<GamepadControls_Menu>().Single();
        Assert.True(menu.NoController);
        // With no pad, the notice names the player it is for, using the member's name.
        Assert.Equal("no controller detected for player:\n" + Member.WELVEREN_Name, Control<TMPro.TextMeshProUGUI>(menu, "noController_tmp").text);
    }
}
