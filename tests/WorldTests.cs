using System.Linq;
using Photon.Pun;
using Rewired;
using UnityEngine;
using WELVEREN;
using Xunit;

/// <summary>The house's items, hazards, vehicles and the character's controls in a local match (jobs 29, 30, 31, 36).</summary>
public class WorldTests
{
    /// <summary>A local match from the play menu's splitscreen button; returns the baby once it is spawned.</summary>
    static Character Match()
    {
        Engine.Fresh();
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.name == "Play"));
        new GameObject("Splitscreen").AddComponent<Splitscreen_Button>().ConnectToSplitscreen();
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
        MapSettings.StartGameWithMapSettings();
        Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 900));
        Assert.True(Engine.StepUntil(() => Character.ActiveCharacters.Count > 0));
        return Character.ActiveCharacters[0];
    }

    [Fact]
    public void Explore()
    {
        var log = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception || t == LogType.Error) log.Add(m + "\n" + s); };
        var baby = Match();
        EngineLoop.Step(60);
        System.Console.WriteLine("CHAT " + (baby.chatBox != null) + " controls " + (baby.controls != null) + " skin " + (baby.MySkinScript != null) + " ui " + (baby.PlayerHUD.onScreenControls != null));
        System.Console.WriteLine("CS " + Object.FindObjectsOfType<ChatSystem>().Length + " boxes " + Object.FindObjectsOfType<ChatBox>(true).Length);
        System.Console.WriteLine("POS " + baby.transform.position + " cam " + baby.cameras.GetCurrentPosition() + " fwd " + baby.cameras.GetForwardVector() + " mode " + baby.cameras.GetMode() + " mine " + baby.phoView.IsMine + " move " + baby.movement.CurrentMovementState);
        foreach (var l in log.Distinct().Take(20)) System.Console.WriteLine("LOG " + l);
    }
}
