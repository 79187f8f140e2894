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

    /// <summary>The character walks to a spot and faces +z (placed there, as if it had walked).</summary>
    static void Place(Character c, Vector3 position)
    {
        c.transform.position = position;
        c.GetRigidbody().position = position;
        EngineLoop.Step(5);
    }

    [Fact]
    public void Explore()
    {
        var log = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception || t == LogType.Error) log.Add(m + "\n" + s); };
        var baby = Match();
        Place(baby, new Vector3(0, 0.5f, 0));
        var cookie = Object.FindObjectsOfType<Edible>()[0];
        System.Console.WriteLine("OUT det " + baby.detection.CurrentDetectedObject + " cam " + baby.cameras.GetCurrentPosition() + " fwd " + baby.cameras.GetForwardVector() + " cookie " + cookie.transform.position + " " + cookie.GetItemState() + " " + cookie.phoView.ViewID);
        System.Console.WriteLine("OUT ray " + Physics.Raycast(baby.cameras.GetCurrentPosition(), baby.cameras.GetForwardVector(), out RaycastHit h, 5f, 1 << 20) + " " + h.collider + " state " + baby.detection.GetDetectionState() + " dead " + baby.dead + " ev " + baby.curEvent + " paused " + baby.IsPaused() + " candetect " + baby.CanDetect + " mv " + baby.inventory.HasMoveable() + " using " + baby.inventory.UsingItem() + " detectable " + cookie.IsDetectableByCharacter(baby) + " babyuse " + cookie.BabyUseable + " zoom " + baby.mLook.GetVehicleZoomDistance() + " invst " + baby.inventory.GetInventoryState() + " typing " + baby.chatBox.IsTyping() + " shard " + (baby.inventory.leftHandShard || baby.inventory.rightHandShard) + " inter " + baby.GetInteractables().Count);
        ReInput.PressButton(0, "Interact");
        for (int i = 0; i < 20; i++) { EngineLoop.Step(); System.Console.WriteLine("OUT " + i + " inv " + baby.inventory.GetInventoryState() + " cur " + baby.inventory.curItem + " st " + cookie.GetItemState() + " ik " + baby.iKController.GetRightHandState()); }
        foreach (var l in log.Distinct().Take(20)) System.Console.WriteLine("LOG " + l);
    }
}
