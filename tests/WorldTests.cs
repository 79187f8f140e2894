using System.Linq;
using Photon.Pun;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVEREN;
using Xunit;

/// <summary>The house's items, hazards, vehicles and the character's controls in a local match.</summary>
public class WorldTests
{
    /// <summary>A local match from the play menu's splitscreen button; returns the baby once it is spawned.</summary>
    internal static Character Match(System.Action beforeBoot = null, string mode = null)
    {
        Engine.Fresh();
        beforeBoot?.Invoke();
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.name == "Play"));
        UIInput.Click(MatchTests.Find("Splitscreen", MatchTests.Find("Play").transform));
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
        if (mode != null) GamemodeSettings.instance.InitializeFromData(Resources.Load<GamemodeSettings_Data>(mode));
        MapSettings.StartGameWithMapSettings();
        Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 900));
        Assert.True(Engine.StepUntil(() => Character.ActiveCharacters.Count > 0));
        return Character.ActiveCharacters[0];
    }

    /// <summary>The character walks to a spot and faces +z (placed there, as if it had walked).</summary>
    internal static void Place(Character c, Vector3 position)
    {
        c.transform.position = position;
        c.GetRigidbody().position = position;
        EngineLoop.Step(5);
    }

    /// <summary>The baby looks at the candy, the prompt shows, Interact picks it up, held ObjectAction eats it.</summary>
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

    /// <summary>In Point Party the baby drinks the cup of water dry by holding ObjectAction; the cup turns edible and the HUD pops up the drink's points.</summary>
    [Fact]
    public void TheBabyDrinksTheCupDryForPoints()
    {
        var baby = Match(mode: "Gamemodes/PointParty");
        Place(baby, new Vector3(2, 0.5f, 0));
        var cup = Object.FindObjectsOfType<Cup>()[0];
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => baby.inventory.curItem == cup, 60));
        Assert.Equal("Drink", baby.PlayerHUD.onScreenControls.onScreenControls[0].info.text);

        ReInput.PressButton(0, "ObjectAction", true);
        Assert.True(Engine.StepUntil(() => cup.GetItemState() == Item.ItemState.BeingUsed, 30));
        Assert.True(Engine.StepUntil(() => baby.effector.updateDrinkEffect == cup, 30));
        Assert.True(Engine.StepUntil(() => cup.GetLiquidLevel() <= 0f, 180));
        ReInput.ReleaseButton(0, "ObjectAction");
        Assert.True(Engine.StepUntil(() => cup.GetItemState() == Item.ItemState.Held, 30));
        Assert.Null(baby.effector.updateDrinkEffect);
        Assert.Equal("Eat", baby.PlayerHUD.onScreenControls.onScreenControls[0].info.text);
        var popup = baby.PlayerHUD.GetComponentInChildren<PointPopup>();
        Assert.Equal(new[] { "+12", "Drank Cup" }, popup.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text));
    }

    /// <summary>Throw starts the throw; the animation's "throwItem" event lets the ball fly toward the aim.</summary>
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

    /// <summary>The kitchen's plate, thrown hard against the porch, breaks: its broken model shows and its shard lies free to pick up.</summary>
    [Fact]
    public void AThrownPlateBreaksIntoAShard()
    {
        var baby = Match();
        var plate = Object.FindObjectsOfType<Dish>().Single(d => d.name == "Plate");
        Place(baby, plate.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => plate.GetItemState() == Item.ItemState.Held, 60));
        ReInput.PressButton(0, "Throw");
        EngineLoop.Step(2);
        baby.animController.gameObject.SendMessage("HandleAnimatorEvent", new AnimationEvent { stringParameter = "throwItem" });
        Physics.SendCollision(plate.GetComponentInChildren<Collider>(), Engine.Root("DadMart").transform.Find("Porch").GetComponent<Collider>(), plate.Rigidbody.velocity, plate.transform.position, Vector3.up);
        EngineLoop.Step();
        Assert.Equal(Item.ItemState.DISABLED, plate.GetItemState());
        var shard = plate.shards[0];
        Assert.True(shard.gameObject.activeInHierarchy);
        Assert.Equal(Item.ItemState.Detectable, shard.GetItemState());
    }

    /// <summary>A second pick-up takes the next slot, the D-pad switches back, and a held Drop carries the item until it is let go.</summary>
    [Fact]
    public void ItemsSwitchByTheDpadAndDropWhenLetGo()
    {
        var baby = Match();
        var candy = Object.FindObjectsOfType<Edible>().Single(e => e.name == "Candy");
        var ball = Object.FindObjectsOfType<Baseball>()[0];
        Place(baby, new Vector3(0, 0.5f, 0));
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => baby.inventory.curItem == candy, 60));
        Place(baby, new Vector3(1, 0.5f, 0));
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => baby.inventory.curItem == ball, 60));
        Assert.Equal(1, baby.inventory.currentSlot);
        Assert.True(candy.InInventory);

        ReInput.PressButton(0, "DpadUP");
        Assert.True(Engine.StepUntil(() => baby.inventory.curItem == candy && baby.inventory.GetSwitchState() == Inventory.SwitchState.None, 30));
        Assert.True(ball.InInventory);

        Place(baby, new Vector3(0, 0.5f, -3));
        ReInput.PressButton(0, "Drop", true);
        EngineLoop.Step(3);
        Assert.Equal(Item.ItemState.BeingDropped, candy.GetItemState());
        ReInput.ReleaseButton(0, "Drop");
        EngineLoop.Step(2);
        Assert.Equal(Item.ItemState.InAir, candy.GetItemState());
        Assert.Equal(Item.DropType.Dropped, candy.GetDropType());
        Assert.False(baby.inventory.HasItem(candy));
        Assert.Null(candy.Character);
        Assert.True(baby.inventory.HasItem(ball));
    }

    /// <summary>Interact on the door's lock locks the door still; again, it unlocks it to swing free.</summary>
    [Fact]
    public void TheDoorsLockLocksTheDoorAndUnlocksItToSwingAgain()
    {
        var baby = Match();
        var doorLock = Object.FindObjectsOfType<AutoDoorLock>()[0];
        Place(baby, doorLock.transform.position + Vector3.forward * -2);
        foreach (bool locked in new[] { true, false })
        {
            Assert.True(Engine.StepUntil(() => baby.detection.CurrentDetectedObject == doorLock, 60));
            ReInput.PressButton(0, "Interact");
            Assert.True(Engine.StepUntil(() => doorLock.autoDoor.locked == locked, 60));
            Assert.Equal(locked, doorLock.autoDoor.rb.isKinematic);
            Assert.True(Engine.StepUntil(() => doorLock.GetInteractState() == Interactable.InteractState.None, 60));
        }
    }

    /// <summary>Interact on a drawer reaches for its handle and slides it open.</summary>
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

    /// <summary>The baby starts crawling; the move axis walks it (root motion parameters), Run runs, Crouch stands it up,
    /// Jump launches it, CameraToggle switches to third person (the host's camera rule allows both) and the look axis turns the view.</summary>
    [Fact]
    public void TheControlsMoveTheBabyChangeItsStanceAndTurnTheCamera()
    {
        var baby = Match();
        Assert.True(Engine.StepUntil(() => baby.stance.GetCurrentStance() == Stance.StanceState.Crawling, 120));
        Assert.Equal(Cameras.Mode.FirstPerson, baby.cameras.GetMode());

        ReInput.SetAxis(0, "Move Vertical", 1f, true);
        EngineLoop.Step(10);
        Assert.Equal(Movement.MovementState.Walking, baby.movement.CurrentMovementState);
        Assert.True(baby.animController.GetFloat(Movement.MOVE_Y) > 0f);
        ReInput.PressButton(0, "Run", true);
        EngineLoop.Step(3);
        Assert.Equal(Movement.MovementState.Running, baby.movement.CurrentMovementState);
        ReInput.ReleaseButton(0, "Run");
        ReInput.SetAxis(0, "Move Vertical", 0f);

        ReInput.PressButton(0, "Crouch");
        Assert.True(Engine.StepUntil(() => baby.stance.GetCurrentStance() == Stance.StanceState.Standing, 60));
        Assert.True(baby.stance.standing.enabled);
        Assert.False(baby.stance.proning.gameObject.activeSelf);

        // No floor pushes back here, so the jump shows as the impulse on top of the falling speed.
        float vy = baby.GetRigidbody().velocity.y, energy = baby.stats.Energy;
        ReInput.PressButton(0, "Jump");
        EngineLoop.Step(2);
        Assert.True(baby.GetRigidbody().velocity.y > vy + 10f);
        Assert.True(baby.stats.Energy < energy);
        Assert.False(baby.movement.IsGrounded());

        ReInput.PressButton(0, "CameraToggle");
        EngineLoop.Step(2);
        Assert.Equal(Cameras.Mode.ThirdPerson, baby.cameras.GetMode());
        Assert.False(baby.GetLinkedSaveData().GameplaySave.firstPersonMode);
        float yaw = baby.mLook.ThirdPersonYRotater.eulerAngles.y;
        ReInput.SetAxis(0, "Look Horizontal", 1f, true);
        EngineLoop.Step(6);
        Assert.True(baby.mLook.ThirdPersonYRotater.eulerAngles.y > yaw + 5f);

        // Interact held into the pause menu no longer counts as held.
        ReInput.PressButton(0, "Interact", true);
        EngineLoop.Step(2);
        Assert.True(baby.controls.interactHeld);
        ReInput.PressButton(0, "Pause");
        EngineLoop.Step(2);
        Assert.True(baby.PlayerHUD.IsPaused);
        Assert.False(baby.controls.interactHeld);
    }

    /// <summary>A baby under the pool's water runs out of oxygen, then loses health until it drowns; a ball that falls in lies there without errors.</summary>
    [Fact]
    public void ABabyInThePoolLosesItsOxygenAndDrowns()
    {
        var baby = Match();
        var pool = Object.FindObjectsOfType<WaterZone>()[0];
        Place(baby, pool.transform.position + Vector3.down * 0.5f);
        Assert.Contains(baby, pool.InTheZone);
        Assert.True(baby.stats.IsDrowning());
        var errors = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
        var ball = Object.FindObjectsOfType<Baseball>().Single();
        ball.transform.position = pool.transform.position; // it falls in
        EngineLoop.Step(60);
        Assert.Contains(ball, pool.ItemsInTheZone);
        Assert.Empty(errors);
        Assert.True(baby.stats.oxygen < 95f);
        Assert.Equal(100f, baby.stats.health);
        Assert.True(Engine.StepUntil(() => baby.stats.oxygen <= 0f && baby.stats.health < 100f, 900));
        Assert.True(Engine.StepUntil(() => baby.dead, 1800));
    }

    /// <summary>A baby left in the oven catches fire; burning, it leaves a fire from the pool at its feet whose heat burns it further,
    /// and getting into the bathtub puts it out.</summary>
    [Fact]
    public void ABabyCatchesFireInTheOvenAndTheBathPutsItOut()
    {
        var baby = Match();
        var oven = Object.FindObjectsOfType<OvenZone>()[0];
        Place(baby, oven.transform.position + Vector3.down * 0.5f);
        Assert.True(baby.stats.IsBurning());
        Assert.True(Engine.StepUntil(() => baby.stats.IsOnFire(), 660));
        Assert.True(baby.buffManager.ContainsBuff(typeof(FireBuff)));
        Place(baby, oven.transform.position + Vector3.right * 3);
        Assert.True(Engine.StepUntil(() => FirePool.instance.liveFires.Count > 0, 150));
        var fire = FirePool.instance.liveFires[0];
        Assert.Equal(baby.transform.position, fire.transform.position);
        EngineLoop.Step(5);
        Assert.Contains(baby, fire.GetComponentInChildren<TemperatureZone>().InTheZone);
        Assert.True(baby.stats.IsBurning());
        Assert.True(baby.stats.health < 100f);

        var tub = Object.FindObjectsOfType<BuoyancyTrigger>()[0];
        Place(baby, tub.transform.position);
        Assert.True(baby.stats.IsDrowning());
        Assert.False(baby.stats.IsOnFire());
        Assert.False(baby.buffManager.ContainsBuff(typeof(FireBuff)));
    }

    /// <summary>The lit lamp dropped into the bathtub explodes; the blast hurts the baby beside the tub, the HUD pops up the damage,
    /// and it knocks the baby down until it gets up again.</summary>
    [Fact]
    public void ALitLampDroppedInTheBathExplodesAndKnocksTheBabyDown()
    {
        var baby = Match();
        var lamp = Object.FindObjectsOfType<Lamp>()[0];
        Place(baby, lamp.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => baby.inventory.curItem == lamp, 60));
        var tub = Object.FindObjectsOfType<BuoyancyTrigger>()[0];
        Place(baby, tub.transform.position + Vector3.forward * -2.5f);
        ReInput.PressButton(0, "Drop");
        Assert.True(Engine.StepUntil(() => lamp.GetItemState() == Item.ItemState.InAir, 30));
        lamp.transform.position = tub.transform.position;
        Assert.True(Engine.StepUntil(() => lamp.IsExploded(), 10));
        Assert.True(Engine.StepUntil(() => baby.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling, 10));
        Assert.InRange(baby.stats.health, 1f, 80f);
        EngineLoop.Step(2);
        var popup = baby.PlayerHUD.GetComponentsInChildren<DamagePopup>().Last();
        Assert.Equal((int)baby.stats.health - 100 + "%", popup.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        EngineLoop.Step(30);
        baby.bodyParts.ragdollRoot.velocity = Vector3.zero; // no floor stops the body here: it comes to rest
        Assert.True(Engine.StepUntil(() => baby.ragdoll.GetRagdollState() == Ragdoll.RagdollState.GetUp, 300));
        Assert.True(Engine.StepUntil(() => baby.ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE, 300));
        Assert.False(baby.dead);
    }

    /// <summary>The kitchen's freezer freezes a baby inside until it dies, which unlocks the achievement the code names.</summary>
    [Fact]
    public void TheFreezerFreezesABabyToDeathAndUnlocksItsAchievement()
    {
        try
        {
            var baby = Match(() => System.Environment.SetEnvironmentVariable("STEAM_ENABLED", "1"));
            var freezer = Object.FindObjectsOfType<TemperatureZone>().Single(z => z.name == "Freezer");
            Place(baby, freezer.transform.position + Vector3.down * 0.5f);
            Assert.True(baby.stats.IsFreezing());
            Assert.True(Engine.StepUntil(() => baby.stats.health < 100f, 180));
            Assert.DoesNotContain("Iced Iced Baby", Steamworks.SteamUserStats.Achievements);
            Assert.True(Engine.StepUntil(() => baby.dead, 1800));
            Assert.Contains("Iced Iced Baby", Steamworks.SteamUserStats.Achievements);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("STEAM_ENABLED", null);
        }
    }

    /// <summary>A baby holding a fork uses the power outlet: it is zapped (electrocuted buff, ragdoll) and dies; the outlet stays spent.</summary>
    [Fact]
    public void AForkInThePowerOutletZapsTheBaby()
    {
        var baby = Match();
        var outlet = Object.FindObjectsOfType<PowerOutlet_Interactable>()[0];
        var fork = Object.FindObjectsOfType<Fork>()[0];
        Place(baby, fork.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => baby.inventory.curItem == fork, 60));
        Place(baby, outlet.transform.position + Vector3.forward * -2);
        Assert.Same(outlet, baby.detection.CurrentDetectedObject);
        Assert.Equal("Insert Fork", outlet.DetectedMessages[0]);

        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => baby.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling, 30));
        Assert.True(baby.buffManager.ContainsBuff(typeof(ElectrocudeBuff)));
        Assert.Null(baby.inventory.curItem);
        Assert.Equal(Item.ItemState.Undetectable, fork.GetItemState());
        Assert.True(Engine.StepUntil(() => baby.dead, 300));
        Assert.False(outlet.IsDetectableByCharacter(baby));
    }

    /// <summary>The baby climbs onto the push mower (Entering, then Controlled) and takes its rider's buff, steers it, rides
    /// until the tank is empty, jumps off (losing the buff), and refills it from the gas can by holding Interact at the tank.</summary>
    [Fact]
    public void TheBabyRidesTheMowerUntilItsGasRunsOutAndRefillsIt()
    {
        var baby = Match();
        var mower = Object.FindObjectsOfType<PushMower>()[0];
        Place(baby, mower.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => mower.GetVehicleState() == Vehicle.VehicleState.Entering, 10));
        Assert.Same(mower, baby.myVehicle);
        Assert.True(Engine.StepUntil(() => mower.GetVehicleState() == Vehicle.VehicleState.Controlled, 30));
        Assert.Same(baby, mower.Character);
        Assert.True(baby.transform.parent.IsChildOf(mower.transform));
        EngineLoop.Step();
        Assert.True(baby.buffManager.ContainsBuff(typeof(SlowBuff)));

        var yaw = mower.transform.eulerAngles.y;
        ReInput.SetAxis(0, "Move Horizontal", 1f, true);
        EngineLoop.Step(10);
        ReInput.SetAxis(0, "Move Horizontal", 0f);
        Assert.NotEqual(yaw, mower.transform.eulerAngles.y);
        Assert.True(mower.Rigidbody.velocity.magnitude > 1f);
        Assert.True(mower.GetComponentInChildren<MowZone>().gameObject.activeSelf);

        Assert.True(Engine.StepUntil(() => mower.Gasoline < 0f, 700));
        EngineLoop.Step();
        Assert.False(mower.GetComponentInChildren<MowZone>(true).gameObject.activeSelf);
        ReInput.PressButton(0, "Jump");
        Assert.True(Engine.StepUntil(() => mower.GetVehicleState() == Vehicle.VehicleState.None, 10));
        Assert.Null(baby.myVehicle);
        EngineLoop.Step();
        Assert.False(baby.buffManager.ContainsBuff(typeof(SlowBuff)));

        var can = Object.FindObjectsOfType<GasCan>()[0];
        Place(baby, can.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => baby.inventory.curItem == can, 60));
        var tank = Object.FindObjectsOfType<GasTank>()[0];
        Place(baby, tank.transform.position + Vector3.forward * -2);
        Assert.Same(tank, baby.detection.CurrentDetectedObject);
        ReInput.PressButton(0, "Interact", true);
        Assert.True(Engine.StepUntil(() => mower.Gasoline > 0.5f, 300));
        ReInput.ReleaseButton(0, "Interact");
        Assert.True(can.lifeTime < 10f);
    }

    /// <summary>The baby, then the daddy, fill the mower's tank from the one gas can: the gauge shows on the canvas of whoever fills.</summary>
    [Fact]
    public void TheGasGaugeShowsOnTheCanvasOfWhoeverFillsTheTank()
    {
        MatchTests.StartLocalMatch();
        var can = Object.FindObjectsOfType<GasCan>()[0];
        var tank = Object.FindObjectsOfType<GasTank>()[0];
        Vector3 spot = can.transform.position;
        foreach (int id in new[] { 1, 0 })
        {
            var filler = MatchTests.Player(id);
            Place(filler, spot + Vector3.forward * -2);
            ReInput.PressButton(id, "Interact");
            Assert.True(Engine.StepUntil(() => filler.inventory.curItem == can, 60));
            Place(filler, tank.transform.position + Vector3.forward * -2);
            ReInput.PressButton(id, "Interact");
            EngineLoop.Step(2);
            Assert.Same(filler.PlayerHUD.CanvasRect, Object.FindObjectsOfType<GasTankUI>(true).Single().transform.parent);
            // The filler walks off, lets go of the can and it lies back on its spot.
            Place(filler, new Vector3(0, 0.5f, -3 - id * 3));
            ReInput.PressButton(id, "Drop", true);
            EngineLoop.Step(3);
            ReInput.ReleaseButton(id, "Drop");
            Assert.True(Engine.StepUntil(() => !filler.inventory.HasItem(can), 10));
            can.SetPosition(spot);
            can.GetRigidbody().velocity = Vector3.zero;
            EngineLoop.Step(60);
        }
    }

    /// <summary>After the baby jumps off the push mower it can get on again.</summary>
    [Fact]
    public void TheBabyGetsBackOnTheMowerAfterJumpingOff()
    {
        var baby = Match();
        var mower = Object.FindObjectsOfType<PushMower>()[0];
        for (int ride = 0; ride < 2; ride++)
        {
            Place(baby, mower.transform.position + Vector3.forward * -2);
            ReInput.PressButton(0, "Interact");
            Assert.True(Engine.StepUntil(() => mower.GetVehicleState() == Vehicle.VehicleState.Controlled, 60));
            ReInput.PressButton(0, "Jump");
            Assert.True(Engine.StepUntil(() => mower.GetVehicleState() == Vehicle.VehicleState.None, 10));
            EngineLoop.Step(15);
        }
    }

    /// <summary>In an online custom game the baby rides the mower forward; the views stream the mower's rider and pose,
    /// the baby's controls and its position without error, as the owner writes them for the others.</summary>
    [Fact]
    public void OnlineTheViewsStreamTheRiderTheControlsAndThePosition()
    {
        NetworkTests.Online();
        NetworkTests.CreateCustomGame("Mower Room");
        MapSettings.StartGameWithMapSettings();
        Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame && Character.ActiveCharacters.Count > 0, 900));
        var baby = Character.ActiveCharacters[0];
        var mower = Object.FindObjectsOfType<PushMower>()[0];
        Place(baby, mower.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => mower.GetVehicleState() == Vehicle.VehicleState.Controlled, 60));
        var errors = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
        ReInput.SetAxis(0, "Move Vertical", 1f, true);
        ReInput.PressButton(0, "Run", true);
        EngineLoop.Step(30);
        Assert.Empty(errors);

        var riding = Written(mower.phoView);
        Assert.Equal(baby.phoView.ViewID, riding.ReceiveNext());
        Assert.Equal(mower.transform.position, riding.ReceiveNext());
        var controls = Written(baby.commandsView);
        Assert.Equal(new object[] { true, 0f, 1f }, new[] { controls.ReceiveNext(), controls.ReceiveNext(), controls.ReceiveNext() });
        var body = Written(baby.phoView);
        Assert.Contains(baby.transform.position, Enumerable.Range(0, 3).Select(_ => body.ReceiveNext()));
    }

    /// <summary>What a view's observed components write for the other clients, as PUN serializes it.</summary>
    internal static PhotonStream Written(PhotonView view)
    {
        var stream = (PhotonStream)System.Activator.CreateInstance(typeof(PhotonStream), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { true }, null);
        foreach (IPunObservable observed in view.ObservedComponents)
        {
            observed.OnPhotonSerializeView(stream, default);
        }
        return stream;
    }
}
