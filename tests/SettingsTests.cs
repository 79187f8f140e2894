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
}
