/*
 * These xUnit tests drive the game's main-menu shell through simulated boots, key taps, button
 * presses and clicks, then check the visible results. ConnectToTheMainMenu is the shared entry
 * point: most tests first reset with Engine.Fresh, then call it to reach an open main-menu panel.
 * The tests cover party identity (standalone GUID or Steam ID), multiplayer privilege, the exit
 * prompt, the classic-version button, and how the saved customization, camera shots and music
 * volume appear on the menu background.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using WELVEREN;
using Xunit;

/// <summary>Sign-in and identity, the main-menu shell.</summary>
public class ShellTests
{
    /// <summary>
    /// Boots, taps Return past the opening screen, and waits until a MainPanelManager shows an open
    /// current panel. It then runs 70 more frames before returning.
    /// </summary>
    internal static void ConnectToTheMainMenu()
    {
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        // FirstOrDefault and the null-conditional chain make the condition simply false, rather
        // than throwing, in frames before the manager or its panel exists.
        Assert.True(Engine.StepUntil(() => UnityEngine.Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.IsOpen == true));
        EngineLoop.Step(70);
    }

    [Fact]
    public void PlatformFreeMemberKeepsItsStandaloneIdAcrossStarts()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        PartyMember member = PartyManager.instance.PartyMembers[0];
        string guid = PlayerPrefs.GetString("NONAUTHPLAYER");
        // A member without a platform gets "STANDALONE" followed by the GUID stored under the
        // NONAUTHPLAYER pref. The next lines check that the save file name and the platform
        // handler's unique id are that same string.
        Assert.Equal("STANDALONE" + guid, member.OnlineID);
        Assert.Equal(member.OnlineID, member.GetSaveFileName());
        Assert.True(Guid.TryParse(guid, out _));
        Assert.Equal(member.OnlineID, PlatformHandler.instance.GetUniquePlayerId());

        // The second start reads the same stored pref, so the id must match the one from the first
        // start.
        EngineLoop.Reset();
        Host.Scenes.Register();
        ConnectToTheMainMenu();
        Assert.Equal("STANDALONE" + guid, PartyManager.instance.PartyMembers[0].OnlineID);
    }

    [Fact]
    public void AJoinedPadPlayerPublishesItsStandaloneId()
    {
        MatchTests.ToPlayMenuWithTwoPlayers();
        var members = PartyManager.instance.PartyMembers;
        Assert.Equal(members[0].OnlineID, NetworkPlayers.GetGamertag(Photon.Pun.PhotonNetwork.LocalPlayer, 0));
        // A second local player on the same Photon player gets the first member's id with its slot
        // index appended, so slot 1 yields the id plus "1".
        Assert.Equal(members[0].OnlineID + "1", NetworkPlayers.GetGamertag(Photon.Pun.PhotonNetwork.LocalPlayer, 1));
    }

    [Fact]
    public void SteamMembersTakeTheSteamIdAndPersonaName()
    {
        Engine.Fresh();
        // These variables are set before ConnectToTheMainMenu boots the game, so startup creates a
        // SteamPartyManager. The finally block clears them, so later tests in the same process
        // start without Steam.
        Environment.SetEnvironmentVariable("STEAM_ENABLED", "1");
        Environment.SetEnvironmentVariable("STEAM_ID", "76561190000000042");
        Environment.SetEnvironmentVariable("STEAM_PERSONA_NAME", "Dana");
        try
        {
            ConnectToTheMainMenu();
            Assert.IsType<SteamPartyManager>(PartyManager.instance);
            PartyMember member = PartyManager.instance.PartyMembers[0];
            // The online id and save name are "STEAM" prefixed to the STEAM_ID value, and the
            // display name comes from STEAM_PERSONA_NAME.
            Assert.Equal("STEAM76561190000000042", member.OnlineID);
            Assert.Equal("STEAM76561190000000042", member.GetSaveFileName());
            Assert.Equal("Dana", member.WELVEREN_Name);
        }
        finally
        {
            Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
            Environment.SetEnvironmentVariable("STEAM_ID", null);
            Environment.SetEnvironmentVariable("STEAM_PERSONA_NAME", null);
        }
    }

    [Fact]
    public void OneRestrictedMemberRestrictsTheParty()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        Assert.True(PartyManager.CanPlayMultiplayer);
        // Setting only the first member's online-multiplayer privilege to Pending is enough to
        // make the party-wide check false.
        Host.Scenes.Set(PartyManager.instance.PartyMembers[0], "p_onlineMultiplayer", PartyMember.Priviledge.Pending);
        Assert.False(PartyManager.CanPlayMultiplayer);
    }

    [Fact]
    public void ExitPromptQuitsOnlyAfterAccept()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        GameObject exit = GameObject.FindObjectsOfType<WELVERENButton>().First(b => b.name == "Exit").gameObject;
        UIInput.Click(exit);
        EngineLoop.Step(2);
        var prompt = UnityEngine.Object.FindObjectsOfType<WELVERENPromptMenu>().First(p => p.name == "MainPrompt");
        Assert.Equal("Exit Game", prompt.title.text);
        // B declines the prompt. After 70 frames the prompt is closed and no quit was requested.
        ReInput.PressButton(0, "B");
        EngineLoop.Step(70);
        Assert.False(Application.QuitRequested);
        Assert.False(prompt.IsOpen);

        UIInput.Click(exit);
        EngineLoop.Step(2);
        // The quit is requested only after Accept is clicked, and a single frame is enough.
        UIInput.Click(prompt.transform.Find("Accept").gameObject);
        EngineLoop.Step();
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void ClassicVersionThatIsNotThereIsLogged()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        string error = null;
        // The handler keeps the text of the most recent error-level log, so the assertion sees
        // whatever the Classic click logged last.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) error = text; };
        UIInput.Click(GameObject.FindObjectsOfType<WELVERENButton>().First(b => b.name == "Classic").gameObject);
        Assert.Equal("Could not find classic version.", error);
    }

    [Fact]
    public void TheNextStartShowsTheSavedLookOnTheMenuBackground()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        PlayTests.Pick("babySkin_button", "Tree Baby");
        UIInput.Click(UnityEngine.Object.FindObjectsOfType<CustomizationConfigurer>().Single().transform.Find("Back").gameObject);
        EngineLoop.Step(90);

        var errors = new System.Collections.Generic.List<string>();
        // Only exceptions logged from the restart onward are collected, so the test fails if
        // loading the saved look throws during startup.
        Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
        SettingsTests.Restart();
        Assert.Equal("Tree Baby", BackgroundAnimatorController.instance.backgroundSkins[0].CurrentSkin.skinDisplayName);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheMenuBackgroundShowsThePlayersLooksAndItsShotsAndTheNewsQuietsTheMusic()
    {
        Engine.Fresh();
        ConnectToTheMainMenu();
        var background = BackgroundAnimatorController.instance;
        var save = PartyManager.instance.PartyMembers[0].GameSaveData;
        Assert.Equal(save.CustomizationSave.babySkinName, background.backgroundSkins[0].CurrentSkin.skinDisplayName);
        Assert.Equal(save.CustomizationSave.dadSkinName, background.backgroundSkins[1].CurrentSkin.skinDisplayName);
        Assert.Equal(13, background.animations.Count);
        // The shot the background camera is currently on must not be one of the 13 listed
        // animations.
        Assert.DoesNotContain((int)background.anim.GetFloat("CameraShot"), background.animations);

        Assert.Equal(save.AudioSave.musicVolume, AkSoundEngine.RTPCs[("music_volume", null)]);
        Input.TapKey(KeyCode.E);
        EngineLoop.Step(60);
        // After E is tapped and 60 frames pass, the music_volume RTPC must sit between 1 and half
        // the saved music volume.
        Assert.InRange(AkSoundEngine.RTPCs[("music_volume", null)], 1, save.AudioSave.musicVolume * 0.5f);
    }
}
