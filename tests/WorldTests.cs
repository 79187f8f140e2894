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

    /// <summary>Job 29: the baby looks at the candy, the prompt shows, Interact picks it up, held ObjectAction eats it.</summary>
    [Fact]
    public void TheBabyPicksUpTheCandyItLooksAtAndEatsIt()
    {
        var baby = Match();
        Place(baby, new Vector3(0, 0.5f, 0));
        var candy = Object.FindObjectsOfType<Edible>().Single(e => e.name == "Candy");
        Assert.Same(candy, baby.detection.CurrentDetectedObject);
        var prompts = baby.PlayerHUD.GetComponentsInChildren<OnScreenControls>().Single(c => c.name == "DetectionControls");
        Assert.Equal("Pick Up", prompts.onScreenControls[0].info.text);
        Assert.Equal("Candy", prompts.itemNameText.text);

        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => candy.GetItemState() == Item.ItemState.Held, 60));
        Assert.Same(candy, baby.inventory.curItem);
        Assert.Same(baby, candy.Character);
        Assert.Equal("Eat", baby.PlayerHUD.onScreenControls.onScreenControls[0].info.text);

        ReInput.PressButton(0, "ObjectAction", true);
        Assert.True(Engine.StepUntil(() => candy.GetItemState() == Item.ItemState.DISABLED, 60));
        ReInput.ReleaseButton(0, "ObjectAction");
        Assert.True(baby.inventory.IsEmpty());
        Assert.Equal(5, baby.stats.sickness);
    }

    /// <summary>Job 29: Throw starts the throw; the animation's "throwItem" event lets the ball fly toward the aim.</summary>
    [Fact]
    public void AThrownBallLeavesTheHandOnTheThrowEvent()
    {
        var baby = Match();
        Place(baby, new Vector3(1, 0.5f, 0));
        var ball = Object.FindObjectsOfType<Baseball>()[0];
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => ball.GetItemState() == Item.ItemState.Held, 60));
        ReInput.PressButton(0, "Throw");
        EngineLoop.Step(2);
        Assert.Equal(Item.ItemState.BeingThrown, ball.GetItemState());
        Assert.Same(ball, baby.inventory.curItem);

        baby.animController.gameObject.SendMessage("HandleAnimatorEvent", new AnimationEvent { stringParameter = "throwItem" });
        Assert.Equal(Item.ItemState.InAir, ball.GetItemState());
        Assert.Equal(Item.DropType.Thrown, ball.GetDropType());
        Assert.True(ball.Rigidbody.velocity.z > 5f);
        Assert.Null(baby.inventory.curItem);
        Assert.Same(baby, ball.GetLastCharacter());
    }

    /// <summary>Job 29: Interact on a drawer reaches for its handle and slides it open.</summary>
    [Fact]
    public void InteractOpensTheDrawer()
    {
        var baby = Match();
        Place(baby, new Vector3(-1, 0.5f, 0));
        var drawer = Object.FindObjectsOfType<FixedDrawer>()[0];
        Assert.Same(drawer, baby.detection.CurrentDetectedObject);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => drawer.GetInteractState() == Interactable.InteractState.Interacting, 10));
        Assert.True(Engine.StepUntil(() => drawer.GetInteractState() == Interactable.InteractState.None, 300));
        Assert.Equal(1.7f, drawer.transform.localPosition.z, 2);
        Assert.Equal("Close", drawer.DetectedMessages[0]);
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
        Place(baby, new Vector3(1, 0.5f, 0));
        var ball = Object.FindObjectsOfType<Baseball>()[0];
        ReInput.PressButton(0, "Interact");
        EngineLoop.Step(20);
        System.Console.WriteLine("OUT ball " + ball.GetItemState() + " cur " + baby.inventory.curItem);
        ReInput.PressButton(0, "Throw");
        EngineLoop.Step(2);
        System.Console.WriteLine("OUT ball " + ball.GetItemState() + " trig " );
        baby.animController.gameObject.SendMessage("HandleAnimatorEvent", new AnimationEvent { stringParameter = "throwItem" });
        EngineLoop.Step(1);
        System.Console.WriteLine("OUT ball " + ball.GetItemState() + " v " + ball.Rigidbody.velocity + " cur " + baby.inventory.curItem);
        Place(baby, new Vector3(-1, 0.5f, 0));
        var drawer = Object.FindObjectsOfType<FixedDrawer>()[0];
        System.Console.WriteLine("OUT det " + baby.detection.CurrentDetectedObject);
        ReInput.PressButton(0, "Interact");
        for (int i = 0; i < 90; i++) { EngineLoop.Step(); if (i % 5 == 0) System.Console.WriteLine("OUT " + i + " drawer " + drawer.GetInteractState() + " pos " + drawer.transform.localPosition + " lik " + baby.iKController.GetLeftHandState()); }
        foreach (var l in log.Distinct().Take(20)) System.Console.WriteLine("LOG " + l);
    }
}
