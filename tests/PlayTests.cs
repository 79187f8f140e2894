/*
 * Plays local matches and checks character behaviour through the same inputs a player gives.
 * StartMatch boots and connects, can add a pad player as the second party member, and opens a
 * splitscreen room. It then applies customization and host options, can put the local player on
 * team 1, and waits until GameMode is in game. Tests find characters with Active, move them
 * directly or with WorldTests.Place, press Rewired buttons by player index (0 for the keyboard, 1
 * for the pad), and step frames until a condition holds. Triggered reads flags from the model
 * animator, and AkSoundEngine's records show which sounds were asked for.
 */
using System.Linq;
using Photon.Pun;
using Rewired;
using UnityEngine;
using WELVEREN;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Playing a match as the baby and the daddy: stats, hugs, pass-out and revive, buffs, skins and special moves.</summary>
public class PlayTests
{
    /// <summary>Boots to a local room (with a pad player as the daddy when asked), lets each member's customization and the
    /// host's options be set as the menus set them (or picks in the main menu first), and starts the match.</summary>
    static void StartMatch(bool withDaddy, bool aloneAsDaddy = false, System.Action<CustomizationSave> customize = null, System.Action<GamemodeSettings> options = null, System.Action menu = null)
    {
        Engine.Fresh();
        // The pad is connected after Engine.Fresh resets the engine and before boot. In tests with
        // a daddy, player 1's buttons drive it and player 0's drive the baby.
        Joystick pad = withDaddy ? ReInput.ConnectJoystick() : null;
        Engine.Boot();
        Input.TapKey(KeyCode.Return);
        Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>().FirstOrDefault()?.CurrentPanel?.name == "Play"));
        menu?.Invoke();
        if (withDaddy)
        {
            // Holding both triggers joins the pad player, with up to 120 frames for the party to
            // reach two members. The triggers are then released so they are not still held during
            // the match.
            pad.Press("Left Trigger", true);
            pad.Press("Right Trigger", true);
            Assert.True(Engine.StepUntil(() => PartyManager.PartySize == 2, 120));
            pad.Release("Left Trigger");
            pad.Release("Right Trigger");
        }
        // The Play object is passed as the place to look for Splitscreen, so the click goes to
        // that panel's button.
        UIInput.Click(MatchTests.Find("Splitscreen", MatchTests.Find("Play").transform));
        Assert.True(Engine.StepUntil(() => PhotonNetwork.InRoom));
        foreach (PartyMember member in PartyManager.instance.PartyMembers)
        {
            // Each save is changed first and OnUpdated is called afterwards, so the change takes
            // effect as if the customization menu had made it; with no customize action only
            // OnUpdated runs.
            customize?.Invoke(member.GameSaveData.CustomizationSave);
            member.GameSaveData.CustomizationSave.OnUpdated(member);
        }
        options?.Invoke(GamemodeSettings.instance);
        if (withDaddy || aloneAsDaddy)
        {
            // The local player is put on team 1 with member index 1 when the pad joined, or 0 when
            // it plays alone as the daddy. Without either flag the team is left as it is.
            NetworkPlayers.SetRemotePlayerTeam(PhotonNetwork.LocalPlayer, withDaddy ? 1 : 0, 1);
        }
        MapSettings.StartGameWithMapSettings();
        // Reaching InGame may take up to 900 frames; five more frames pass before the test acts.
        Assert.True(Engine.StepUntil(() => GameMode.instance != null && GameMode.instance._State == GameMode.State.InGame, 900));
        EngineLoop.Step(5);
    }

    /// <summary>
    /// Single throws unless exactly one active character is of type T, so every test using Active
    /// needs exactly one baby or one daddy.
    /// </summary>
    static T Active<T>() where T : Character => Character.ActiveCharacters.OfType<T>().Single();

    /// <summary>In the main menu's customization, opens a list by its button and clicks the skin or perk of that name.</summary>
    internal static void Pick(string list, string name)
    {
        // The customize button is searched among inactive objects as well. After the list button
        // is clicked, a skin of that name is used if there is one; otherwise a perk is looked up,
        // and First throws if neither matches.
        UIInput.Click(Object.FindObjectsOfType<Transform>(true).First(t => t.name == "CustomizeButton").gameObject);
        EngineLoop.Step();
        var menu = Object.FindObjectsOfType<Customization_Menu>().Single();
        UIInput.Click(((Component)Host.Scenes.Get(menu, list)).gameObject);
        var skin = menu.GetComponentsInChildren<Customization_Button>().FirstOrDefault(b => b.SkinData.skinDisplayName == name);
        UIInput.Click(skin ? skin.gameObject : menu.GetComponentsInChildren<Perk_Button>().First(b => b.PerkData.PerkName == name).gameObject);
    }

    /// <summary>Whether a trigger or bool is set on the character's model animator (read from the animator's parameters).</summary>
    static bool Triggered(Character c, string trigger) => ((System.Collections.Generic.Dictionary<string, bool>)Host.Scenes.Get(c.modelSwapper.GetBabyMesh().anim, "bools")).TryGetValue(trigger, out bool set) && set;

    [Fact]
    public void BabyWithItsPerkIsRobbedWavedAtAndHuggedByTheDaddyAndDrownsOnTheDaddysWatchWithTheDamageCounted()
    {
        // Perk 0 is the EarlyWalker component asserted below.
        StartMatch(true, customize: save => save.SetBabyPerkOne(0));
        var baby = Active<Baby>();
        var daddy = Active<Daddy>();
        Assert.IsType<Vacuum>(daddy.inventory.curItem); // OG Daddy's, which is no baby food
        Assert.NotNull(baby.GetComponent<BabyPerks.EarlyWalker>());

        var tablet = Object.FindObjectsOfType<Tablet>().Single();
        // Placing the baby 1.5 units behind the tablet on z lets detection pick it up within 10
        // frames.
        baby.transform.position = tablet.transform.position - new Vector3(0, 0, 1.5f);
        Assert.True(Engine.StepUntil(() => baby.detection.CurrentDetectedObject == tablet, 10));
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => tablet.Character == baby, 60));
        daddy.transform.position = baby.transform.position - new Vector3(0, 0, 1.5f);
        Assert.True(Engine.StepUntil(() => daddy.detection.CurrentDetectedObject == baby, 10));
        // The daddy, played by player 1, interacts with the baby that holds the tablet. The tablet
        // moves to the daddy and the baby is left with empty hands.
        ReInput.PressButton(1, "Interact");
        Assert.True(Engine.StepUntil(() => tablet.Character == daddy, 60));
        Assert.Null(baby.inventory.curItem);
        Assert.True(Engine.StepUntil(() => daddy.detection.CurrentDetectedObject == baby, 60));
        // A second interaction, once the baby is detected again, makes the daddy wave.
        ReInput.PressButton(1, "Interact");
        EngineLoop.Step(2);
        Assert.True(Triggered(daddy, "Wave"));
        // Drop with the baby in front starts a hug. The hug leaves the daddy's energy at 80.5 or
        // less.
        ReInput.PressButton(1, "Drop");
        EngineLoop.Step(2);
        Assert.Equal(daddy, baby.CharacterHuggingMe);
        Assert.True(daddy.stats.Energy <= 80.5f);

        var display = daddy.daddyWatch.GetComponentInChildren<BabyMonitor>().babyDisplays[0];
        Assert.True(display.gameObject.activeSelf);
        // The watch's first baby display shows health as a whole percent.
        Assert.Equal("100%", display.hp.text.text);

        // Drowning drains oxygen first: after 600 frames oxygen is below 25 while health is still
        // 100. Only then does health fall. The display rounds it, so a health of 87.4 shows 87%.
        baby.stats.SetDrowning(true);
        EngineLoop.Step(600);
        Assert.True(baby.stats.oxygen < 25 && baby.stats.health == 100);
        Assert.True(Engine.StepUntil(() => baby.stats.health < 90, 900));
        EngineLoop.Step();
        Assert.Equal(Mathf.Round(baby.stats.health) + "%", display.hp.text.text);
        Assert.True(Engine.StepUntil(() => baby.dead, 900));
        // Damage taken is counted in the first member's profile. Drowning from 100 health to death
        // adds at least 100.
        Assert.True(PartyManager.instance.PartyMembers[0].GameSaveData.profileSave.GetStatValue(ProfileSave.StatId.Damage_Taken) >= 100);
    }

    [Fact]
    public void DaddyWithItsSpecAndSensesPassesOutAtZeroHealthAndThreeBeatsOfTheHeartGameReviveIt()
    {
        // Spec 1 gives Pushups, and perk 2 gives the DaddySenses component and a
        // DaddySensesTrigger child.
        StartMatch(false, true, save => { save.SetDaddySpec(1); save.SetDaddyPerkOne(2); });
        var daddy = Active<Daddy>();
        Assert.IsType<Pushups>(daddy.specialMove);
        Assert.NotNull(daddy.GetComponent<DaddyPerks.DaddySenses>());
        Assert.NotNull(daddy.GetComponentInChildren<DaddySensesTrigger>());

        // Taking 200 health is more than full health. The daddy passes out rather than dying, gets
        // PassedOutDebuff, and the heart game opens.
        daddy.ChangeHealth(-200);
        EngineLoop.Step();
        Assert.True(daddy.GetPassedOut());
        Assert.False(daddy.dead);
        Assert.True(daddy.buffManager.ContainsBuff(typeof(PassedOutDebuff)));
        var game = daddy.PlayerHUD.heartRestartGame;
        Assert.True(game.gameObject.activeSelf);
        Assert.Equal(Color.white, game.targetAreaImage.color);
        // For each of three beats the test waits up to 120 frames for the slider to enter 0.47 to
        // 0.53, about 0.5 plus or minus 0.03. It presses Jump there and lets 8 frames pass before
        // the next beat.
        for (int beat = 0; beat < 3; beat++)
        {
            Assert.True(Engine.StepUntil(() => game.slider.value > 0.47f && game.slider.value < 0.53f, 120));
            ReInput.PressButton(0, "Jump");
            EngineLoop.Step(8);
        }
        EngineLoop.Step();
        // After the third hit the pass-out ends: the debuff and the game are gone, and health and
        // energy are back at 100.
        Assert.False(daddy.GetPassedOut());
        Assert.False(daddy.buffManager.ContainsBuff(typeof(PassedOutDebuff)));
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(100, daddy.stats.health);
        Assert.Equal(100, daddy.stats.Energy);
    }

    [Fact]
    public void BuffByNameSlowsForItsLifetimeOnTheHudFireBurnsAndUnderwaterSwims()
    {
        StartMatch(false);
        var baby = Active<Baby>();
        float speed = baby.movement.GetSpeedAdditives();
        // The RPC names the buff type and passes a float. With RpcTarget.All, PUN runs it on this
        // client too, so one step is enough to see the buff.
        baby.phoView.RPC("Buff", RpcTarget.All, "SlowBuff", 2f);
        EngineLoop.Step();
        Assert.True(baby.buffManager.ContainsBuff(typeof(SlowBuff)));
        // The slow buff shows one icon under BuffHUD with the text 1 and lowers the speed
        // additives by 0.75, checked to 3 decimals.
        Buff slow = Assert.Single(baby.PlayerHUD.BuffHUD.ActiveBuffs());
        Assert.Equal(baby.PlayerHUD.BuffHUD.transform, slow.transform.parent);
        Assert.Equal("1", slow.text.text);
        Assert.Equal(speed - 0.75f, baby.movement.GetSpeedAdditives(), 3);
        // After 125 frames the buff, its icon and the speed change are all gone.
        EngineLoop.Step(125);
        Assert.False(baby.buffManager.ContainsBuff(typeof(SlowBuff)));
        Assert.Empty(baby.PlayerHUD.BuffHUD.ActiveBuffs());
        Assert.Equal(speed, baby.movement.GetSpeedAdditives(), 3);

        // Fire left for 250 frames burns health below 90.
        baby.phoView.RPC("Buff", RpcTarget.All, "FireBuff", -1f);
        EngineLoop.Step(250);
        Assert.True(baby.stats.IsOnFire());
        Assert.True(baby.stats.health < 90);

        // The underwater buff puts the baby into a Swimming vehicle, where it drowns. Within 90
        // frames it leaves the vehicle and stops drowning.
        baby.phoView.RPC("Buff", RpcTarget.All, "UnderwaterBuff", 1f);
        Assert.True(Engine.StepUntil(() => baby.myVehicle is Swimming, 10));
        Assert.True(baby.stats.IsDrowning());
        Assert.True(Engine.StepUntil(() => baby.myVehicle == null, 90));
        Assert.False(baby.stats.IsDrowning());
    }

    [Fact]
    public void TreeSkinShoutsOnActionOnlyWhenTheHostAllowsBabySkinsTheDanceAndTheTrumpetPlayAndAGasTankGetsAShrug()
    {
        // With the Tree Baby skin, the skin script is TreeSkins, and spec 0 gives the DanceMove
        // special move.
        StartMatch(false, customize: save => { save.SetBabySkin("Tree Baby"); save.SetBabySpec(0); });
        var baby = Active<Baby>();
        Assert.IsType<TreeSkins>(baby.MySkinScript);
        // ObjectAction with the tree skin sets SeedlingShout and spends energy, leaving it below
        // 80.
        ReInput.PressButton(0, "ObjectAction");
        EngineLoop.Step(2);
        Assert.True(Triggered(baby, "SeedlingShout"));
        Assert.True(baby.stats.Energy < 80);

        Assert.IsType<DanceMove>(baby.specialMove);
        // Dance sets the DanceMove flag, which is cleared again within 60 frames.
        ReInput.PressButton(0, "Dance");
        EngineLoop.Step(2);
        Assert.True(Triggered(baby, "DanceMove"));
        EngineLoop.Step(60);
        Assert.False(Triggered(baby, "DanceMove"));

        var trumpet = Object.FindObjectsOfType<WindInstrument>().Single();
        baby.transform.position = trumpet.transform.position - new Vector3(0, 0, 1.5f);
        Assert.True(Engine.StepUntil(() => baby.detection.CurrentDetectedObject == trumpet, 10));
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => trumpet.Character == baby, 60));
        // The true argument holds Throw until ReleaseButton below. While it is held the trumpet is
        // BeingUsed and its note buttons appear on the HUD.
        ReInput.PressButton(0, "Throw", true);
        Assert.True(Engine.StepUntil(() => trumpet.CurrentItemState == Item.ItemState.BeingUsed, 10));
        EngineLoop.Step();
        var note = baby.PlayerHUD.GetComponentsInChildren<NoteButton>().Single(b => b.Note == "E");
        // Clicking the E note sets the Trumpet switch on the trumpet's object to E, and
        // Trumpet_Play is the last event posted.
        UIInput.Click(note.gameObject);
        Assert.True(trumpet.Playing);
        Assert.Equal("E", AkSoundEngine.Switches[("Trumpet", trumpet.gameObject)]);
        Assert.Equal("Trumpet_Play", AkSoundEngine.Posted.Last().Name);
        ReInput.ReleaseButton(0, "Throw");
        Assert.True(Engine.StepUntil(() => trumpet.CurrentItemState == Item.ItemState.Held, 10));

        var tank = Object.FindObjectsOfType<GasTank>().Single();
        baby.transform.position = tank.transform.position - new Vector3(0, 0, 1.5f);
        Assert.True(Engine.StepUntil(() => baby.detection.CurrentDetectedObject == tank, 10));
        // Interacting with the gas tank gets a shrug.
        ReInput.PressButton(0, "Interact");
        EngineLoop.Step(2);
        Assert.True(Triggered(baby, "Shrug"));

        // StartMatch begins with Engine.Fresh, so this second match starts over. The host sets
        // skin buffs to Daddy_Only, and the baby's same action then sets no shout and costs no
        // energy.
        StartMatch(false, customize: save => save.SetBabySkin("Tree Baby"), options: settings => settings.SetSkinBuffs(Perk_ArrowSelection.BuffOption.Daddy_Only));
        baby = Active<Baby>();
        Assert.Equal(Perk_ArrowSelection.BuffOption.Daddy_Only, GameMode.instance.SkinBuffsAllowed);
        ReInput.PressButton(0, "ObjectAction");
        EngineLoop.Step(2);
        Assert.False(Triggered(baby, "SeedlingShout"));
        Assert.Equal(100, baby.stats.Energy);
    }

    [Fact]
    public void TheTreeBabyPickedInTheMenuIsTheSkinTheBabyWears()
    {
        // The skin is picked in the main menu before the room opens. The match shows that the
        // choice reached the baby.
        StartMatch(false, menu: () => Pick("babySkin_button", "Tree Baby"));
        Assert.IsType<TreeSkins>(Active<Baby>().MySkinScript);
    }

    [Fact]
    public void TheDaddySensesPickedInTheMenuIsThePerkTheDaddyGets()
    {
        // The perk picked in the menu before the room opens reaches the daddy as its component.
        StartMatch(false, true, menu: () => Pick("dadPerk_button", "Daddy Senses"));
        Assert.NotNull(Active<Daddy>().GetComponent<DaddyPerks.DaddySenses>());
    }

    [Fact]
    public void OgDaddyHoldsHisVacuumAndItSucksWhileObjectActionIsHeld()
    {
        StartMatch(false, true);
        var daddy = Active<Daddy>();
        // The daddy ends up holding the vacuum within 30 frames, and with ObjectAction held it
        // runs within 60 frames.
        Assert.True(Engine.StepUntil(() => daddy.inventory.curItem is Vacuum, 30));
        ReInput.PressButton(0, "ObjectAction", true);
        Assert.True(Engine.StepUntil(() => ((Vacuum)daddy.inventory.curItem).IsRunning(), 60));
    }

    [Fact]
    public void TheBabyOpensTheCupboardHidesInsideAndClimbsOntoIt()
    {
        StartMatch(false);
        var baby = Active<Baby>();
        var cupboard = Object.FindObjectsOfType<HidingPlaceClimb>().Single();
        var door = cupboard.GetComponentInChildren<Door>();
        // Place puts the baby 2 units in front of the door on negative z, close enough for
        // Interact to open it.
        WorldTests.Place(baby, door.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => door.GetDoorState() == Door.DoorState.Open, 120));
        WorldTests.Place(baby, cupboard.transform.position + Vector3.forward * -2);
        ReInput.PressButton(0, "Interact");
        // Interacting with the cupboard puts it into the Controlled state with the baby hidden
        // inside, and Jump gets the baby out.
        Assert.True(Engine.StepUntil(() => cupboard.GetVehicleState() == Vehicle.VehicleState.Controlled, 60));
        ReInput.PressButton(0, "Jump");
        Assert.True(Engine.StepUntil(() => baby.myVehicle == null, 10));
        WorldTests.Place(baby, cupboard.transform.position + Vector3.forward * -2);
        // Holding Jump lifts the baby off the ground. Placing it 0.6 units from the cupboard in
        // mid-air starts climbing, with the baby parented to the cupboard's climb point.
        ReInput.PressButton(0, "Jump", true);
        Assert.True(Engine.StepUntil(() => !baby.movement.IsGrounded(), 10));
        WorldTests.Place(baby, cupboard.transform.position + Vector3.forward * -0.6f);
        Assert.Equal(Movement.MovementState.Climbing, baby.movement.CurrentMovementState);
        Assert.Equal(cupboard.myClimb.climbPoint, baby.transform.parent);
    }

    /// <summary>The daddy picks up the nursery's tablet and uses it; returns its screen, at home.</summary>
    static TabletHUD UseTablet(Daddy daddy)
    {
        var tablet = Object.FindObjectsOfType<Tablet>().Single();
        daddy.transform.position = tablet.transform.position - new Vector3(0, 0, 1.5f);
        Assert.True(Engine.StepUntil(() => daddy.detection.CurrentDetectedObject == tablet, 10));
        // Interact takes the tablet to Held, and ObjectAction then moves it to BeingUsed. Its HUD
        // is expected to open on the home screen.
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => tablet.CurrentItemState == Item.ItemState.Held, 60));
        ReInput.PressButton(0, "ObjectAction");
        Assert.True(Engine.StepUntil(() => tablet.CurrentItemState == Item.ItemState.BeingUsed, 60));
        var hud = (TabletHUD)Host.Scenes.Get(tablet, "tabletHUD");
        Assert.True(hud.gameObject.activeSelf && hud.AtHomeScreen());
        return hud;
    }

    [Fact]
    public void TheDaddyPutsTheBallInTheToyBoxForHisChoreAndWatchesTheNurseryCameraOnTheTablet()
    {
        // Loads the PointParty game mode data into the host's settings, where the storage chore is
        // active at the start.
        StartMatch(false, true, options: o => o.InitializeFromData(Resources.Load<GamemodeSettings_Data>("Gamemodes/PointParty")));
        var daddy = Active<Daddy>();
        var ball = Object.FindObjectsOfType<Baseball>().Single();
        WorldTests.Place(daddy, ball.transform.position - new Vector3(0, 0, 1.5f));
        ReInput.PressButton(0, "Interact");
        Assert.True(Engine.StepUntil(() => daddy.inventory.curItem == ball, 60));
        var chore = Object.FindObjectsOfType<StorageChore>().Single();
        var choreBox = daddy.daddyWatch.GetComponentInChildren<ChoreMonitor>().choreBoxes[0];
        Assert.Equal(Chore.ChoreState.Active, chore.GetChoreState());
        Assert.True(choreBox.gameObject.activeSelf);
        // The watch colours the chore box yellow while the chore is active and green once it is
        // complete.
        Assert.Equal(Color.yellow, choreBox.background.color);
        var box = Engine.Root("Map").GetComponentsInChildren<ItemZone>().Single(z => z.name == "ToyBox").transform;
        WorldTests.Place(daddy, box.position - new Vector3(0, 0, 2.5f));
        ReInput.PressButton(0, "Drop");
        Assert.True(Engine.StepUntil(() => ball.GetItemState() == Item.ItemState.InAir, 30));
        // Drop only puts the ball in the air. Once it is at the box's position, the chore lists it
        // as stored within 5 frames.
        ball.transform.position = box.position; // it falls in
        Assert.True(Engine.StepUntil(() => ((System.Collections.Generic.List<Item>)Host.Scenes.Get(chore, "currentlyStored")).Contains(ball), 5));
        Assert.Equal(Chore.ChoreState.Complete, chore.GetChoreState());
        // Completing the chore gives the daddy's player id 25 mayhem points.
        Assert.Equal(25, NetworkPlayers.GetLocalPlayerStat(ProfileSave.StatId.MAYHEM_POINTS, daddy.playerId));
        Assert.Equal(Color.green, choreBox.background.color);

        var screen = UseTablet(daddy);
        UIInput.Click(screen.transform.Find("Home/CamerasButton").gameObject);
        EngineLoop.Step(3);
        var cams = screen.GetComponentInChildren<SecurityCams>();
        // There is one camera, so the count reads 1/1 and the name Nursery Cam. Same checks that
        // the image shows that camera's render texture object itself.
        Assert.Equal("1/1", ((TMPro.TextMeshProUGUI)Host.Scenes.Get(cams, "camCount")).text);
        Assert.Equal("Nursery Cam", ((TMPro.TextMeshProUGUI)Host.Scenes.Get(cams, "cameraName")).text);
        Assert.Same(Object.FindObjectsOfType<SecurityCamera>().Single().RenderTexture, ((UnityEngine.UI.RawImage)Host.Scenes.Get(cams, "rawImage")).texture);
    }

    [Fact]
    public void TheDaddysTabletOrdersAnItemWithinTheBudgetAndTheDroneDeliversIt()
    {
        StartMatch(false, true);
        var hud = UseTablet(Active<Daddy>());
        UIInput.Click(hud.transform.Find("Home/ShopButton").gameObject);
        EngineLoop.Step();
        // With the router's wifi on, the shop opens and the dead-wifi screen stays hidden.
        Assert.True(Router.WifiIsOn);
        Assert.False(((GameObject)Host.Scenes.Get(hud, "wifiDeadScreen")).activeSelf);
        var order = hud.GetComponentInChildren<ItemOrder_Menu>();
        // The first button that has item data is ordered, so the cart holds one item at that
        // item's cost.
        var button = order.GetComponentsInChildren<ItemOrder_Button>().First(b => b.LinkedData != null);
        UIInput.Click(button.transform.Find("Button").gameObject);
        EngineLoop.Step();
        Assert.Equal(DadMart.Cart.OrderPending, DadMart.CartStatus);
        Assert.Equal(button.LinkedData.ItemCost, DadMart.CurrentCartCost);
        Assert.Equal("1", ((TMPro.TextMeshProUGUI)Host.Scenes.Get(order, "itemsInCartNumber_text")).text);

        // Within 360 frames the order ships: the cart empties and the cost is taken from 10000
        // daddy dollars, so a 250-cost item leaves 9750.
        Assert.True(Engine.StepUntil(() => DadMart.CartStatus == DadMart.Cart.DeliveryInProgress, 360));
        Assert.Equal(0, DadMart.ItemsInCart);
        Assert.Equal(10000 - button.LinkedData.ItemCost, Host.Scenes.Get(Object.FindObjectsOfType<DadMart>().Single(), "remainingDaddyDollars"));
        var drone = Object.FindObjectsOfType<DroneDelivery>().Single();
        var box = drone.GetComponentInChildren<DeliveryBox>();
        // The delivered item is found by the start of its name among inactive items, and it stays
        // hidden until the box lands.
        var delivered = Object.FindObjectsOfType<Item>(true).Single(i => i.name.StartsWith(button.LinkedData.itemName));
        EngineLoop.Step();
        Assert.False(delivered.gameObject.activeSelf);

        // The drone is told to drop the package, then the box's collision with the DadMart porch
        // is raised directly. The item then appears within 1 unit of the box, and two frames later
        // the cart is Idle.
        drone.gameObject.SendMessage("DropPackage");
        Physics.SendCollision(box.GetComponent<Collider>(), Engine.Root("DadMart").transform.Find("Porch").GetComponent<Collider>(), Vector3.down, box.transform.position, Vector3.up);
        Assert.True(delivered.gameObject.activeSelf);
        Assert.True(Vector3.Distance(box.transform.position, delivered.transform.position) < 1);
        EngineLoop.Step(2);
        Assert.Equal(DadMart.Cart.Idle, DadMart.CartStatus);
    }

    [Fact]
    public void TheDaddyCarriesTheBabyAndFeedsItTheCandyHeHolds()
    {
        StartMatch(true);
        var baby = Active<Baby>();
        var daddy = Active<Daddy>();
        var candy = Object.FindObjectsOfType<Edible>().Single(e => e.name == "Candy");
        daddy.transform.position = candy.transform.position - new Vector3(0, 0, 1.5f);
        Assert.True(Engine.StepUntil(() => daddy.detection.CurrentDetectedObject == candy, 10));
        // Player 1, the pad's daddy, picks up the candy.
        ReInput.PressButton(1, "Interact");
        Assert.True(Engine.StepUntil(() => candy.Character == daddy, 60));

        baby.transform.position = daddy.transform.position + new Vector3(0, 0, 1.5f);
        Assert.True(Engine.StepUntil(() => daddy.detection.CurrentDetectedObject == baby, 60));
        // Interacting with the baby while holding the candy carries it in the left hand and sets
        // FeedBaby.
        ReInput.PressButton(1, "Interact");
        Assert.True(Engine.StepUntil(() => baby.Character == daddy, 60));
        Assert.Equal(daddy.bodyParts.leftHandHoldPos, baby.transform.parent);
        Assert.True(Triggered(daddy, "FeedBaby"));
        // Sends the FeedBaby animation event by hand, which finishes the feeding: the candy ends
        // DISABLED and the baby's sickness is 5.
        daddy.animController.gameObject.SendMessage("HandleAnimatorEvent", new AnimationEvent { stringParameter = "FeedBaby" });
        Assert.True(Engine.StepUntil(() => candy.GetItemState() == Item.ItemState.DISABLED, 60));
        Assert.Equal(5, baby.stats.sickness);
    }
}
