/*
 * Tests for the touch controls, AI bots and developer tools, each driving the game headlessly
 * through Engine and EngineLoop. A test starts with Engine.Fresh, loads a scene or boots, feeds
 * input through Input, UIInput and GUIInput, steps frames and then checks game state: party
 * members, Photon room state and components found by type. Most checks come after one or more
 * EngineLoop.Step calls, because input and Update only take effect when a frame runs. Restart
 * tests call EngineLoop.Reset and Host.Scenes.Register rather than Engine.Fresh, then expect the
 * first run's saved data to come back.
 */
using System.IO;
using System.Linq;
using Photon.Pun;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using WELVEREN;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Mobile touch controls, AI bots, and developer and debug tools.</summary>
public class DevToolsTests
{
    /// <summary>
    /// Searches inactive children too, and the root itself. It returns the first match in hierarchy
    /// order, and First throws if no object has that name, so a renamed element fails the test
    /// here.
    /// </summary>
    static GameObject Under(Component root, string name) => root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    /// <summary>A fresh start in the development room, until it has loaded the developer-mode map and joined its room.</summary>
    static void ToDevelopmentRoom()
    {
        // The wait needs both the developer map to be active and the Photon room to be joined, so
        // loading the map without joining does not satisfy it. The wait is asserted, so a timeout
        // fails the calling test.
        Engine.Fresh();
        Engine.Load(Host.DevTools.RoomScene);
        Assert.True(Engine.StepUntil(() => SceneManager.GetActiveScene().name == Host.DevTools.MapScene && PhotonNetwork.InRoom));
    }

    // Mobile controls.

    [Fact]
    public void TouchButtonsPressTheirRewiredActions()
    {
        Engine.Fresh();
        Engine.Boot();
        MobileControls.Create();
        UIInput.Click(Under(MobileControls.instance, "Jump"));
        // In the first stepped frame the tap reads as a fresh press.
        EngineLoop.Step();
        Assert.True(ReInput.players.GetPlayer(0).GetButtonDown("Jump"));
        // After one more frame the button is no longer held, so a tap lasts exactly one sampled
        // frame.
        EngineLoop.Step();
        Assert.False(ReInput.players.GetPlayer(0).GetButton("Jump"));
        // With neither a character nor a spectator to drive, the controls remove themselves.
        Assert.True(MobileControls.instance == null);
    }

    [Fact]
    public void EditedTouchLayoutIsSavedAndComesBackAfterARestart()
    {
        // First of two runs. The layout edited here must still be there after the EngineLoop.Reset
        // further down.
        Engine.Fresh();
        Engine.Boot();
        MobileControls.CreateEditMode();
        EngineLoop.Step();
        var controls = MobileControls.instance;
        Assert.Equal(MobileControls.EditState.EditMode, controls.State);
        var jump = (RectTransform)Under(controls, "Jump").transform;
        var start = jump.anchoredPosition;
        // The element follows the finger from where it was grabbed.
        Input.SetMousePosition(new Vector3(1500, 600, 0));
        UIInput.Press(jump.gameObject);
        Input.SetMousePosition(new Vector3(1560, 630, 0));
        EngineLoop.Step();
        UIInput.Release();
        Assert.Equal(start + new Vector2(60, 30), jump.anchoredPosition);
        // The selected element scales with the slider, against its prefab size.
        var throwButton = (RectTransform)Under(controls, "Throw").transform;
        UIInput.Click(throwButton.gameObject);
        Under(controls, "Scale").GetComponentInChildren<UnityEngine.UI.Slider>().value = 1.5f;
        EngineLoop.Step();
        // At slider value 1.5, the expected 150 by 150 means a size of 100 by 100 before scaling.
        Assert.Equal(new Vector2(150, 150), throwButton.sizeDelta);
        UIInput.Click(Under(controls, "Flip"));
        // After Flip, the jump element is anchored at x 0.
        Assert.Equal(0f, jump.anchorMin.x);
        // Taken after Flip, since flipping may change the anchored position that must survive the
        // restart.
        var saved = jump.anchoredPosition;
        UIInput.Click(Under(controls, "Save"));
        EngineLoop.Step();
        // Saving also closes the editor.
        Assert.True(MobileControls.instance == null);

        // Engine.Fresh is not called, so the saved layout can be read back; scenes are registered
        // again before booting.
        EngineLoop.Reset();
        Host.Scenes.Register();
        Engine.Boot();
        MobileControls.CreateEditMode();
        EngineLoop.Step();
        jump = (RectTransform)Under(MobileControls.instance, "Jump").transform;
        // Both the flipped anchor and the dragged position come back, and so does the Throw size
        // set by the slider.
        Assert.Equal(0f, jump.anchorMin.x);
        Assert.Equal(saved, jump.anchoredPosition);
        Assert.Equal(new Vector2(150, 150), ((RectTransform)Under(MobileControls.instance, "Throw").transform).sizeDelta);
    }

    [Fact]
    public void PlatformGatesHideTheMobileOnlyPartsOnThisPlatform()
    {
        Engine.Fresh();
        Engine.Load(Host.DevTools.TestScene);
        EngineLoop.Step();
        var canvas = Engine.Root("Canvas").transform;
        // On this platform the mobile-only hint and the PC-hidden element are switched off, while
        // the Xbox-hidden one stays on.
        Assert.False(canvas.Find("MobileOnlyHint").gameObject.activeSelf);
        Assert.False(canvas.Find("HiddenOnPC").gameObject.activeSelf);
        Assert.True(canvas.Find("HiddenOnXbox").gameObject.activeSelf);
        // Find gives null here, so this element is gone from the canvas, not just hidden.
        Assert.Null(canvas.Find("NotMobileHint"));
    }

    [Fact]
    public void TheTestSceneOpensTheTouchEditorWhereATouchPicksAControl()
    {
        Engine.Fresh();
        Engine.Load(Host.DevTools.TestScene);
        EngineLoop.Step();
        // Loading the test scene alone is enough to open the touch editor.
        Assert.Equal(MobileControls.EditState.EditMode, MobileControls.instance.State);
        UIInput.Click(Under(MobileControls.instance, "Throw"));
        // Touching a control shows its name in the scale label.
        Assert.Equal("Throw", Under(MobileControls.instance, "ToScaleName").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    // AI bots.

    [Fact]
    public void BotWalksToAFreeItemAndCancelsByRpcWhenThePlayerTakesIt()
    {
        ToDevelopmentRoom();
        // A few frames let the first party member's character spawn.
        EngineLoop.Step(3);
        var player = PartyManager.instance.PartyMembers[0].ActiveCharacter;
        // A toy lying in the house.
        var item = Object.Instantiate(EngineLoop.Asset(() =>
        {
            var go = new GameObject("Toy");
            go.AddComponent<PhotonView>();
            go.AddComponent<Rigidbody>();
            new GameObject("Colliders").transform.SetParent(go.transform, false);
            return go.AddComponent<Item>();
        }), new Vector3(5, 0, 5), Quaternion.identity);
        // The view ID is set by hand so the player and the bot can refer to this item by ID.
        item.phoView.ViewID = 950;
        var toy = item.gameObject;
        // Tab first: without it, 9 spawns no active bot.
        Input.TapKey(KeyCode.Tab);
        EngineLoop.Step();
        Input.TapKey(KeyCode.Alpha9);
        EngineLoop.Step(4);
        var bot = Object.FindObjectsOfType<AIBaby>().Single(ai => ai.active);
        Assert.True(bot.myCharacter.IsBot());
        Assert.IsType<PickUpItemEvent>(bot.GetCurrentEvent());
        // The house holds the world's items too: follow the one the bot goes for.
        item = (Item)Host.Scenes.Get(bot.GetCurrentEvent(), "toInteract");
        toy = item.gameObject;
        float before = Vector3.Distance(bot.transform.position, toy.transform.position);
        EngineLoop.Step(30);
        // After 30 frames the bot must be more than one unit closer than it was.
        Assert.True(Vector3.Distance(bot.transform.position, toy.transform.position) < before - 1);
        // The player's hand takes the item first: the bot's event is cancelled by RPC.
        item.PickUp(player.phoView.ViewID);
        Assert.Equal(player, item.GetCharacter());
        // Up to 120 frames for the cancel to arrive.
        Assert.True(Engine.StepUntil(() => bot.GetCurrentEvent() == null, 120));
        // The bot goes for the next free item: its hand takes it and the pick-up completes by RPC.
        Assert.True(Engine.StepUntil(() => bot.GetCurrentEvent() is PickUpItemEvent));
        var next = (Item)Host.Scenes.Get(bot.GetCurrentEvent(), "toInteract");
        Assert.NotEqual(item, next);
        // Allows 600 frames for the walk and the pick-up.
        Assert.True(Engine.StepUntil(() => next.GetCharacter() == bot.myCharacter, 600));
        Assert.True(Engine.StepUntil(() => bot.GetCurrentEvent() == null, 120));
        Assert.Equal(next, bot.myCharacter.inventory.curItem);
        // Once the pick-up completes, the inventory is idle again with the item in hand.
        Assert.Equal(Inventory.InventoryState.None, bot.myCharacter.inventory.GetInventoryState());
    }

    // Developer and debug tools.

    [Fact]
    public void DeveloperModeMakesTheOfflineLocalRoomWithTheDevPlayers()
    {
        Engine.Fresh();
        Engine.Load(Host.DevTools.TestScene);
        EngineLoop.Step();
        // With no game already running, the test scene turns developer mode on. It goes offline in
        // a room named Local with two party members, the second on team 1.
        Assert.True(DeveloperMode.IsOn);
        Assert.True(PhotonNetwork.OfflineMode);
        Assert.Equal("Local", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(2, PartyManager.PartySize);
        Assert.Equal(1, NetworkPlayers.GetPlayersTeam(PartyManager.instance.PartyMembers[1]));
    }

    [Fact]
    public void DeveloperModeStandsDownWhenTheGameIsAlreadyRunning()
    {
        Engine.Fresh();
        // Booting first means the game is already running when the test scene loads.
        Engine.Boot();
        Engine.Load(Host.DevTools.TestScene);
        EngineLoop.Step();
        Assert.False(DeveloperMode.IsOn);
        // The DeveloperMode object itself is removed, not just left idle.
        Assert.Null(Engine.Root("DeveloperMode"));
        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal(1, PartyManager.PartySize);
    }

    [Fact]
    public void ScreenshotFrameRateAndSoundTesterInTheTestScene()
    {
        // Engine.Fresh returns the data folder. The working directory is switched to it so the
        // screenshot is written under it.
        string data = Engine.Fresh();
        string dir = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(data);
        Directory.SetCurrentDirectory(data);
        try
        {
            Engine.Load(Host.DevTools.TestScene);
            Input.TapKey(KeyCode.P);
            EngineLoop.Step();
            Assert.True(File.Exists(Path.Combine(data, "Screenshots", "DevShot.png")));
        }
        finally
        {
            // Restored in finally, so a failed check does not leave later tests running in the
            // data folder.
            Directory.SetCurrentDirectory(dir);
        }
        // The sound tester's GUI: the event typed, played by its button, then looped by its toggle.
        int Laughs() => AkSoundEngine.Posted.Count(p => p.Name == "Pentababy_Laugh");
        // An empty label picks the sound tester's text field.
        GUIInput.Type("", "Pentababy_Laugh");
        GUIInput.Click("Play Sound Event");
        EngineLoop.Step();
        Assert.Equal(1, Laughs());
        GUIInput.Click("Toggle Loop");
        // Once looping, the second post must come within 61 frames.
        Assert.True(Engine.StepUntil(() => Laughs() == 2, 61));
        // The private fps field is read by reflection and must equal exactly 60.
        Assert.Equal(60f, (float)Host.Scenes.Get(Engine.Root("GUIFPS").GetComponent<GUIFPS>(), "fps"), 0);
    }

    [Fact]
    public void FireTesterPutsOutItsFiresAndTheirHeatInOrder()
    {
        Engine.Fresh();
        Engine.Load(Host.DevTools.FireScene);
        // Single also checks that the scene has only one fire system.
        var fire = Object.FindObjectsOfType<FireSystem>().Single().fire;
        int Heat() => Object.FindObjectsOfType<TemperatureZone>().Count(z => z.name.StartsWith("FireZone"));
        // 0 adds a fire with its heat, 1 puts out the oldest: three, one out, then one in and one out twice.
        foreach (var key in new[] { KeyCode.Alpha0, KeyCode.Alpha0, KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha0 })
        {
            Input.TapKey(key);
            EngineLoop.Step();
        }
        // Seven taps: 0, 0, 0 make three; 1 leaves two; 0 makes three; 1 leaves two; 0 makes
        // three. Five fires were added and the two oldest removed, and a heat zone follows each
        // fire.
        Assert.Equal(3, fire.particleCount);
        Assert.Equal(3, Heat());
        // The buffer is larger than the particle count; only the first three entries are checked.
        var left = new ParticleSystem.Particle[10];
        fire.GetParticles(left);
        // The fires left are the third, fourth and fifth added, at x 3, 4 and 5.
        Assert.Equal(new[] { 3f, 4f, 5f }, left.Take(3).Select(p => p.position.x));
    }

    [Fact]
    public void CharacterKillerRespawnsPlayerOneAsDaddyOnZeroAndAsBabyOnNine()
    {
        Engine.Fresh();
        Engine.Load(Host.DevTools.TestScene);
        // Waits until the first member's character is a Baby before the keys are tried.
        Assert.True(Engine.StepUntil(() => PartyManager.instance.PartyMembers[0].ActiveCharacter is Baby));
        var baby = PartyManager.instance.PartyMembers[0].ActiveCharacter;
        Input.TapKey(KeyCode.Alpha0);
        EngineLoop.Step(2);
        // Unity's overloaded equality: the old baby has been destroyed.
        Assert.True(baby == null);
        var daddy = Assert.IsType<Daddy>(PartyManager.instance.PartyMembers[0].ActiveCharacter);
        Assert.Equal(1, daddy.Team);
        // Exactly one character is left for player 0, so the respawn replaced the old one rather
        // than adding a second.
        Assert.Single(Object.FindObjectsOfType<Character>(), c => c.playerId == 0);
        Input.TapKey(KeyCode.Alpha9);
        EngineLoop.Step(2);
        Assert.True(daddy == null);
        // Nine swaps back to a Baby, again with no leftover character.
        Assert.IsType<Baby>(PartyManager.instance.PartyMembers[0].ActiveCharacter);
        Assert.Single(Object.FindObjectsOfType<Character>(), c => c.playerId == 0);
    }

    [Fact]
    public void DebugToolsInTheTestSceneAnswerTheirKeysAndUI()
    {
        Engine.Fresh();
        Engine.Load(Host.DevTools.TestScene);
        EngineLoop.Step(2);
        // The player's console: "create" names the dev room it makes, "o" kills the player.
        var player = PartyManager.instance.PartyMembers[0].ActiveCharacter;
        var field = player.GetComponentInChildren<UnityEngine.UI.InputField>();
        foreach (string command in new[] { "create", "o" })
        {
            // Clicking focuses the field and setting its text types the command. Selecting nothing
            // then ends the edit, which submits the command.
            UIInput.Click(field.gameObject);
            field.text = command;
            UIInput.Select(null);
        }
        // The history keeps one line per command, joined by a newline.
        Assert.Equal("created room0\no", Under(player, "History").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(player.dead);
        Input.TapKey(KeyCode.Equals);
        EngineLoop.Step();
        // The Equals key turns off the UI camera.
        Assert.False(Engine.Root("UICamera").GetComponent<Camera>().enabled);
        // The item browser: each item has a row shown, the first too, and a row opens its item's details.
        var first = Under(Engine.Root("Canvas").transform, "ItemElement_0");
        Assert.True(first.activeInHierarchy);
        // The first row is active and shows Book.
        Assert.Equal("Book", first.GetComponent<ItemDadabase_ItemElement>().itemName.text);
        UIInput.Click(Under(Engine.Root("Canvas").transform, "ItemElement_2"));
        // Clicking the third row shows Toaster in the details.
        Assert.Equal("Toaster", Under(Engine.Root("Canvas").transform, "ItemName").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void DevelopmentRoomJoinsItsRoomAndLoadsItsScene()
    {
        ToDevelopmentRoom();
        // Unlike developer mode, this room is online under a fixed name, with one DevelopmentRoom
        // object.
        Assert.Equal("MAY_DEVELOPMENT_2020", PhotonNetwork.CurrentRoom.Name);
        Assert.False(PhotonNetwork.OfflineMode);
        Assert.Single(Object.FindObjectsOfType<DevelopmentRoom>());
        EngineLoop.Step();
        // After one more frame the Photon message queue is running.
        Assert.True(PhotonNetwork.IsMessageQueueRunning);
    }

    [Fact]
    public void DevelopmentRoomSpawnsABabyBotOnNineAndTwoDaddyBotsOnZero()
    {
        ToDevelopmentRoom();
        Input.TapKey(KeyCode.Alpha9);
        EngineLoop.Step(4);
        // Without Tab, pressing 9 spawns no active AI.
        Assert.DoesNotContain(Object.FindObjectsOfType<AICharacter>(), ai => ai.active);
        Input.TapKey(KeyCode.Tab);
        EngineLoop.Step();
        Input.TapKey(KeyCode.Alpha9);
        EngineLoop.Step(4);
        Input.TapKey(KeyCode.Alpha0);
        EngineLoop.Step(4);
        Assert.Single(Object.FindObjectsOfType<AIBaby>(), ai => ai.active && ai.myCharacter.IsBot());
        // After Tab, 9 gives one baby bot and 0 gives two daddy bots.
        Assert.Equal(2, Object.FindObjectsOfType<AIDaddy>().Count(ai => ai.active && ai.myCharacter.IsBot()));
    }

    [Fact]
    public void DaddyBotStealsTheForkFromTheBabyBotThoughItHoldsItsVacuum()
    {
        ToDevelopmentRoom();
        Input.TapKey(KeyCode.Tab);
        EngineLoop.Step();
        Input.TapKey(KeyCode.Alpha9);
        EngineLoop.Step(4);
        var baby = Object.FindObjectsOfType<AIBaby>().Single(ai => ai.active).myCharacter;
        var fork = Object.FindObjectsOfType<Fork>().Single();
        // The baby bot holds the fork before the daddy bots are spawned.
        fork.PickUp(baby.phoView.ViewID);
        Input.TapKey(KeyCode.Alpha0);
        // A daddy bot goes for the baby holding the fork and steals it, though it holds OG Daddy's vacuum.
        Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType<AIDaddy>().Any(ai => ai.GetCurrentEvent() is InteractWithEnemy && ai.myCharacter.inventory.GetCurrentPickup() == fork), 600));
        // The theft ends with a Daddy holding the fork as its current item.
        Assert.True(Engine.StepUntil(() => fork.GetCharacter() is Daddy daddy && daddy.inventory.curItem == fork));
        // The daddy's interaction woke the baby bot's character, which stays disabled and unlisted (a destroyed bot would stay listed).
        Assert.DoesNotContain(Character.ActiveCharacters, c => c.IsBot());
    }

    [Fact]
    public void TypedDevRoomCodeIsKeptAcrossARestart()
    {
        Engine.Fresh();
        Engine.Load(Host.DevTools.RoomScene);
        var field = Engine.Root("Canvas").GetComponentInChildren<TMPro.TMP_InputField>();
        // Select, set the text, then Submit; the helper reports the code right after the submit.
        UIInput.Select(field.gameObject);
        field.text = "DADS42";
        UIInput.Submit(field.gameObject);
        Assert.Equal("DADS42", Object.FindObjectsOfType<DevRoomHelper>()[0].GetDevRoomCode());

        // No Engine.Fresh here either, so the stored code comes back into the field on the next
        // load.
        EngineLoop.Reset();
        Host.Scenes.Register();
        Engine.Load(Host.DevTools.RoomScene);
        Assert.Equal("DADS42", Engine.Root("Canvas").GetComponentInChildren<TMPro.TMP_InputField>().text);
        Assert.Equal("DADS42", Object.FindObjectsOfType<DevRoomHelper>()[0].GetDevRoomCode());
    }
}
