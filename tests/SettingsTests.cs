using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVEREN;
using Xunit;
using static Host.Scenes;

/// <summary>Jobs 18-24: customization, progression and achievements, saves, and the settings menus.</summary>
public class SettingsTests
{
    static PartyMember Member => PartyManager.instance.PartyMembers[0];

    static GameObject Find(string name) => Object.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;

    static T Control<T>(Component menu, string field) where T : Component => (T)Get(menu, field);

    /// <summary>Clicks the main menu button that opens a menu and steps a frame.</summary>
    static void Open(string button)
    {
        UIInput.Click(Find(button));
        EngineLoop.Step();
    }

    /// <summary>Restarts the program on the same data folder: the save is read back by a new party member.</summary>
    static void Restart()
    {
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
        string data = Engine.Fresh();
        Engine.Boot();
        Open("CustomizeButton");
        var menu = Object.FindObjectsOfType<Customization_Menu>().Single();

        UIInput.Click(Control<WELVERENButton>(menu, "dadHat_button").gameObject);
        UIInput.Click(Item(menu, "Cone Hat"));
        UIInput.Click(Control<WELVERENButton>(menu, "babyGlasses_button").gameObject);
        UIInput.Click(Item(menu, "8-Bit Glasses"));
        UIInput.Click(Control<WELVERENButton>(menu, "babySkin_button").gameObject);
        UIInput.Click(Item(menu, "Discord Baby"));
        UIInput.Click(Control<WELVERENButton>(menu, "dadPerk_button").gameObject);
        UIInput.Click(menu.GetComponentsInChildren<Perk_Button>().First(b => b.PerkData.PerkName == "Deft Daddy").gameObject);
        UIInput.Click(menu.GetComponentsInChildren<Perk_Button>().First(b => b.PerkData.PerkName == "Trashy Daddy").gameObject);
        Control<WELVERENSlider>(menu, "daddySkinColor").Slider.value = 0.8f;
        var name = Control<TMPro.TMP_InputField>(menu, "playerName_input");
        UIInput.Select(name.gameObject);
        name.text = "Big Tester";
        UIInput.Submit(name.gameObject);

        var save = Member.GameSaveData.CustomizationSave;
        Assert.Equal("Cone Hat", save.dadHatName);
        Assert.Equal("8-Bit Glasses", save.babyGlassesName);
        Assert.Equal("OG Baby", save.babySkinName);
        Assert.Equal(1, save.daddyPerkOne);
        Assert.Equal(-1, save.daddyPerkTwo);
        Assert.Equal(0.8f, save.daddySkinColor);
        Assert.Equal("Big Tester", Member.WELVEREN_Name);

        UIInput.Click(Find("Customization").transform.Find("Back").gameObject);
        EngineLoop.Step(90);
        Assert.False(menu.gameObject.activeInHierarchy);
        var saved = JsonUtility.FromJson<GameSaveData>(File.ReadAllText(Path.Combine(data, "Saves", Member.SaveId + ".txt")));
        Assert.Equal("Cone Hat", saved.CustomizationSave.dadHatName);
        Assert.Equal(1, saved.CustomizationSave.daddyPerkOne);
        var props = PhotonNetwork.LocalPlayer.CustomProperties;
        Assert.Equal("Cone Hat", props[NetworkPlayers.PlayerProperties.DaddyHats[0]]);
        Assert.Equal("8-Bit Glasses", props[NetworkPlayers.PlayerProperties.BabyGlass[0]]);
        Assert.Equal(1, props[NetworkPlayers.PlayerProperties.DAD_PERK_ONE[0]]);
        Assert.Equal(0.8f, props[NetworkPlayers.PlayerProperties.DaddySkinColor[0]]);
    }

    // ---------- 19: progression and achievements ----------

    [Fact]
    public void StatsUnlockItemsAndAchievementsReachSteamAndTheSave()
    {
        Engine.Fresh();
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
            UIInput.Click(Control<WELVERENButton>(menu, "dadSkin_button").gameObject);
            UIInput.Click(Item(menu, "Golden Daddy"));
            Assert.Equal("OG Daddy", Member.GameSaveData.CustomizationSave.dadSkinName);
            profile.SetStat(Member, ProfileSave.StatId.Daddy_Wins, 5);
            menu.ActivateForPartyMember(Member);
            UIInput.Click(Control<WELVERENButton>(menu, "dadSkin_button").gameObject);
            UIInput.Click(Item(menu, "Golden Daddy"));
            Assert.Equal("Golden Daddy", Member.GameSaveData.CustomizationSave.dadSkinName);

            WELVERENAchievementManager.IncrementStatForAchievement(Member, "Life's A Bleach", ProfileSave.AchievementStatId.Bleach_Drank, 3);
            Assert.DoesNotContain("Life's A Bleach", Steamworks.SteamUserStats.Achievements);
            WELVERENAchievementManager.IncrementStatForAchievement(Member, "Life's A Bleach", ProfileSave.AchievementStatId.Bleach_Drank, 2);
            Assert.Contains("Life's A Bleach", Steamworks.SteamUserStats.Achievements);
            Member.SaveGame();
            EngineLoop.Step(2);

            Restart();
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
        save.profileSave.SetStat(Member, ProfileSave.StatId.TOILET_PLUNGED, 7);
        save.profileSave.BlockPlayer(Member, "STEAM42");
        save.GameplaySave.SetHUDScale(80);
        save.GraphicsSave.SetTextureQuality(2);
        save.AudioSave.SetMusicVolume(30);
        save.CustomizationSave.SetBabyHat("Crown");
        save.keyboardControls.SetSensitivity(2.5f);
        save.gamepadControls.InvertY(true);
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
            Assert.True(File.Exists(Path.Combine(data, "SteamRemoteStorage", Member.SaveId)));
            Assert.False(Directory.Exists(Path.Combine(data, "Saves")) && Directory.GetFiles(Path.Combine(data, "Saves"), "STEAM*").Length > 0);

            Restart();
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
        File.WriteAllText(file, "{ this is not json");

        Restart();
        Assert.True(Engine.StepUntil(() => Prompt.State == Prompt.Prompting.Prompting, 60));
        Assert.Equal("File not found", Object.FindObjectsOfType<WELVERENPromptMenu>().First(p => p.name == "MainPrompt").title.text);
        Assert.Equal("OG Baby", Member.GameSaveData.CustomizationSave.babySkinName);
    }
}
