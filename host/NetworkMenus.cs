// The MainUI scene's online parts: the play menu's controls (quick play, custom games, region, players online), the matchmaking menu, the custom lobby list, the online custom-game lobby with its room code, the create/join prompts' controls, and the map and mode settings the lobbies start.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Photon.Pun;
using Michsky.UI.Zone;
using WELVEREN;

namespace Host
{
    public static class NetworkMenus
    {
        /// <summary>The quick-play button's queue, for tests.</summary>
        public static Matchmaking_Queue Queue { get; private set; }

        /// <summary>Builds the online menus into the main menu's panels and hands them to the main menu and the prompts.</summary>
        public static void Build(MainMenu main, MainPanelManager panels, WELVERENMenu play, CreateCustomGamePrompt create, JoinViaCodePrompt join)
        {
            var map = Resources.Load<Map_Data>("Map/TheHouse_Data");
            var classic = Resources.Load<GamemodeSettings_Data>("Gamemodes/Classic");
            Queue = Data.ClassicQueue(map, classic);
            Settings(map, classic);

            var matchmaking = Matchmaking(main, panels, play);
            var quickPlay = MainUI.Button<ConnectionRequiredButton>(play.transform, "QuickPlay");
            SwapTo(quickPlay, panels, (WELVERENMenu)Scenes.Get(matchmaking, "menu"));
            quickPlay.Button.onClick.AddPersistentListener(() => matchmaking.BeginMatchmaking(Queue));
            var customGames = MainUI.Button<ConnectionRequiredButton>(play.transform, "CustomGames").gameObject.AddComponent<CustomLobbies_Button>();
            customGames.GetComponent<Button>().onClick.AddPersistentListener(customGames.ConnectToCustomLobbies);
            Region(play.transform);
            var online = Scenes.Child<ShowPlayersOnline>(play.gameObject, "PlayersOnline");
            online.playersOnline = Scenes.Child<TextMeshProUGUI>(online.gameObject, "Count");
            online.loading = new GameObject("Loading");
            online.loading.transform.SetParent(online.transform, false);

            var lobby = Lobby<Online_Lobby>(panels, "CustomGame");
            ((WELVERENButton)Scenes.Get(lobby, "exitGame_button")).onPartyMemberClicked.AddPersistentListener(lobby.ExitMenu);
            RoomCode(lobby.transform);
            Scenes.Set(main, "customGame", lobby.Menu);
            Scenes.Set(create, "customGame_Menu", Scenes.Get(main, "customGame"));
            Scenes.Set(main, "customLobbies", Lobbies(panels, play));

            create.requireRoomCode = Toggle(create.transform, "RequireRoomCode");
            ((WELVERENButton)Scenes.Get(create, "accept")).Button.onClick.AddPersistentListener(create.CreateCustomGame);
            ((WELVERENButton)Scenes.Get(create, "decline")).Button.onClick.AddPersistentListener(create.CloseMenu);
            ((WELVERENButton)Scenes.Get(join, "accept")).Button.onClick.AddPersistentListener(join.JoinGameWithCode);
            ((WELVERENButton)Scenes.Get(join, "decline")).Button.onClick.AddPersistentListener(join.CloseMenu);
        }

        /// <summary>Wires a button to swap a menu into the main panels' first slot, where the play menu and the lobbies show.</summary>
        public static void SwapTo(WELVERENButton button, MainPanelManager panels, WELVERENMenu menu)
        {
            button.Button.onClick.AddPersistentListener(() => panels.SetSwapIndex(0));
            button.Button.onClick.AddPersistentListener(() => panels.SwapOutPanel(menu));
        }

        /// <summary>The online lobby's room code: a button that shows or hides the code label (hidden icon while hidden).</summary>
        static void RoomCode(Transform lobby)
        {
            var button = MainUI.Button(lobby, "RoomCode");
            var code = button.gameObject.AddComponent<RoomCode_Button>();
            button.Button.onClick.AddPersistentListener(code.ToggleRoomCode);
            Scenes.Set(code, "hiddenIcon", Scenes.Child<Image>(button.gameObject, "Hidden"));
            var label = Scenes.Child<TextMeshProUGUI>(button.gameObject, "Code");
            var text = label.gameObject.AddComponent<RoomCode_TMP>();
            Scenes.Set(text, "roomCode_text", label);
            Scenes.Set(code, "roomCode_text", text);
        }

        /// <summary>The map, game-mode and item settings the lobbies edit and start: networked, kept across loads into the match.
        /// Each has its own PhotonView, as their RPCs share names (SyncSettingsToPlayer).</summary>
        public static void Settings(Map_Data map, GamemodeSettings_Data mode)
        {
            var go = new GameObject("GameSettings");
            go.AddComponent<DontDestroyOnLoad>();
            Scenes.Set(Networked<MapSettings>(go), "defaultMap", map);
            var gamemode = Networked<GamemodeSettings>(go, "GamemodeSettings");
            Scenes.Set(gamemode, "defaultGamemode", mode);
            Scenes.Set(gamemode, "settingsOnAwake", mode);
            RulesMenus.Spawner(Networked<WELVEREN.ItemSpawner>(go, "ItemSpawner"));
        }

        /// <summary>A component observed by a PhotonView: on the object, or on a child of that name.</summary>
        public static T Networked<T>(GameObject go, string child = null) where T : Component
        {
            if (child != null)
            {
                var parent = go.transform;
                go = new GameObject(child);
                go.transform.SetParent(parent, false);
            }
            var view = go.AddComponent<PhotonView>();
            var component = go.AddComponent<T>();
            view.ObservedComponents.Add(component);
            return component;
        }

        /// <summary>The matchmaking panel: queue name, status, player count, countdown and the quit button.</summary>
        static Matchmaking_Menu Matchmaking(MainMenu main, MainPanelManager panels, WELVERENMenu play)
        {
            var menu = MainUI.Menu<WELVERENMenu>(panels.transform, "Matchmaking");
            var view = menu.gameObject.AddComponent<PhotonView>();
            var matchmaking = menu.gameObject.AddComponent<Matchmaking_Menu>();
            view.ObservedComponents.Add(matchmaking);
            Scenes.Set(matchmaking, "menu", menu);
            Scenes.Set(matchmaking, "photonView", view);
            Scenes.Set(matchmaking, "main_panels", panels);
            Scenes.Set(matchmaking, "playMenu", play);
            Scenes.Set(matchmaking, "connectingScreen", Scenes.Get(main, "connectingScreen"));
            foreach (var text in new[] { "matchmakingQueueName_text", "status_text", "playerCount_text", "countdown_text" })
            {
                Scenes.Set(matchmaking, text, Scenes.Child<TextMeshProUGUI>(menu.gameObject, text));
            }
            Scenes.Set(matchmaking, "quit_button", MainUI.Button(menu.transform, "Quit", matchmaking.PromptLeaveMatchmaking).gameObject);
            return matchmaking;
        }

        /// <summary>The region picker: its label opens the selector, whose buttons (the template and one per region) connect there.</summary>
        static void Region(Transform parent)
        {
            var go = new GameObject("Region");
            go.transform.SetParent(parent, false);
            var region = go.AddComponent<ChangeRegion>();
            var label = MainUI.Button(go.transform, "Label");
            label.onPartyMemberClicked.AddPersistentListener(region.ToggleSelector);
            Scenes.Set(region, "region", Label(label));
            var selector = new GameObject("Selector");
            selector.transform.SetParent(go.transform, false);
            Scenes.Set(region, "selector", selector);
            var button = MainUI.Button(selector.transform, "US East");
            button.SetText("US East");
            var template = button.gameObject.AddComponent<RegionButton>();
            Scenes.Set(template, "displayNameText", Label(button));
            Scenes.Set(template, "displayName", "US East");
            Scenes.Set(template, "regionCode", "us");
            OnClick(button, template, ConnectToRegion);
            Scenes.Set(region, "defaultRegion", template);
            Scenes.Set(region, "regions", new[]
            {
                new ChangeRegion.RegionInfo { DisplayName = "Europe", RegionCode = "eu" },
                new ChangeRegion.RegionInfo { DisplayName = "Asia", RegionCode = "asia" },
            });
        }

        /// <summary>A ping label as the player HUD holds it, hidden until the ping reaches the player's warning level.</summary>
        public static PingDisplay Ping(Transform parent)
        {
            var go = new GameObject("Ping");
            go.transform.SetParent(parent, false);
            var ping = go.AddComponent<PingDisplay>();
            ping.pingText = Scenes.Child<TextMeshProUGUI>(go, "Text");
            return ping;
        }

        /// <summary>A lobby panel (the online custom-game lobby, the splitscreen lobby): the team columns with a row template, the headers, the countdown,
        /// the host's buttons (the caller wires the exit button) and the rule menus.</summary>
        public static T Lobby<T>(MainPanelManager panels, string name) where T : WELVERENLobby
        {
            var menu = MainUI.Menu<WELVERENMenu>(panels.transform, name);
            var go = menu.gameObject;
            var view = go.AddComponent<PhotonView>();
            var lobby = go.AddComponent<T>();
            if (lobby is IPunObservable) view.ObservedComponents.Add(lobby);
            Scenes.Set(lobby, "menu", menu);
            Scenes.Set(lobby, "babyColor", Color.blue);
            Scenes.Set(lobby, "daddyColor", Color.red);
            Scenes.Set(lobby, "open_color", Color.green);
            Scenes.Set(lobby, "locked_color", Color.red);
            var babies = Scenes.Child<RectTransform>(go, "Babies");
            Scenes.Set(lobby, "babbies", babies);
            Scenes.Set(lobby, "daddies", Scenes.Child<RectTransform>(go, "Daddies"));
            Scenes.Set(lobby, "lobbyPlayer_prefab", Row(babies.gameObject));
            foreach (var text in new[] { "customGameName_text", "teamSwitchDisabled_print", "lockedRoom_print", "gamemode_name", "players_in_lobby" })
            {
                Scenes.Set(lobby, text, Scenes.Child<TextMeshProUGUI>(go, text));
            }
            var countdown = new GameObject("Countdown");
            countdown.transform.SetParent(go.transform, false);
            Scenes.Set(lobby, "countdown", countdown);
            Scenes.Set(lobby, "anim", countdown.AddComponent<Animator>());
            Scenes.Set(lobby, "countdown_text", Scenes.Child<TextMeshProUGUI>(countdown, "Text"));

            Scenes.Set(lobby, "startGame_button", MainUI.Button(go.transform, "StartGame", lobby.BeginCountdown));
            var exit = MainUI.Button(go.transform, "Exit");
            Scenes.Set(lobby, "exitGame_button", exit);
            var switchTeams = MainUI.Button(go.transform, "SwitchTeams");
            switchTeams.onPartyMemberClicked.AddPersistentListener(lobby.SwitchTeam);
            Scenes.Set(lobby, "switchTeams_button", switchTeams);
            Scenes.Set(lobby, "allowTeamSwitching_button", MainUI.Button(go.transform, "AllowTeamSwitching", lobby.ToggleAllowTeamSwitching));
            var lockRoom = MainUI.Button(go.transform, "LockRoom", lobby.ToggleRoomLock);
            Scenes.Set(lockRoom, "toRecolor", new[] { lockRoom.gameObject.AddComponent<Image>() });
            Scenes.Set(lobby, "lockRoom_button", lockRoom);
            RulesMenus.Build(panels, menu);
            return lobby;
        }

        /// <summary>A lobby row: name, background, platform icon, perk icons, the host's switch-team button and the button that opens the player's profile.</summary>
        static LobbyPlayer Row(GameObject parent)
        {
            var row = Scenes.Child<LobbyPlayer>(parent, "LobbyPlayer");
            var go = row.gameObject;
            Scenes.Set(row, "player_name", Scenes.Child<TextMeshProUGUI>(go, "Name"));
            Scenes.Set(row, "background", go.AddComponent<Image>());
            Scenes.Set(row, "platform_icon", Scenes.Child<Image>(go, "Platform"));
            Scenes.Set(row, "perkDisplay", Perks(go, "Perks"));
            var switchTeam = MainUI.Button(go.transform, "SwitchTeam");
            OnClick(switchTeam, row, SwitchTeam);
            Scenes.Set(row, "switchTeamButton", switchTeam);
            OnClick(MainUI.Button(go.transform, "ViewProfile"), row, ViewProfile);
            return row;
        }

        /// <summary>A player's two perk icons, with the perk lists their ids index.</summary>
        public static PerkDisplay Perks(GameObject parent, string name)
        {
            var perks = Scenes.Child<PerkDisplay>(parent, name);
            Scenes.Set(perks, "perkOne", Scenes.Child<Image>(perks.gameObject, "PerkOne"));
            Scenes.Set(perks, "perkTwo", Scenes.Child<Image>(perks.gameObject, "PerkTwo"));
            Scenes.Set(perks, "baby_perks", Data.BabyPerks());
            Scenes.Set(perks, "daddy_perks", Data.DaddyPerks());
            return perks;
        }

        /// <summary>The custom lobby list (the "CustomLobbies" panel): the listing template, search, refresh, join by code, create, back to the play menu, and the lobby debugger's label.</summary>
        static WELVERENMenu Lobbies(MainPanelManager panels, WELVERENMenu play)
        {
            var menu = MainUI.Menu<WELVERENMenu>(panels.transform, "CustomLobbies");
            var go = menu.gameObject;
            var lobbies = go.AddComponent<CustomLobbies_Menu>();
            Scenes.Set(lobbies, "Menu", menu);
            var listings = new GameObject("Listings");
            listings.transform.SetParent(go.transform, false);
            var listing = MainUI.Button(listings.transform, "Listing").gameObject.AddComponent<CustomGameListing>();
            Scenes.Set(listing, "button", listing.GetComponent<Button>());
            Scenes.Set(listing, "welveren_button", listing.GetComponent<WELVERENButton>());
            foreach (var text in new[] { "gameName", "gameMode", "gamePlayers", "lockedText" })
            {
                Scenes.Set(listing, text, Scenes.Child<TextMeshProUGUI>(listing.gameObject, text));
            }
            var inProgress = new GameObject("InProgress");
            inProgress.transform.SetParent(listing.transform, false);
            Scenes.Set(listing, "INPROGESS", inProgress);
            OnClick(listing.GetComponent<WELVERENButton>(), listing, JoinCustomGame);
            Scenes.Set(lobbies, "gameListing_prefab", listing);
            Scenes.Set(lobbies, "search_text", Scenes.Child<TextMeshProUGUI>(go, "SearchText"));
            Scenes.Set(lobbies, "search_inputField", Scenes.Child<TMP_InputField>(go, "Search"));
            Scenes.Set(lobbies, "clearSearchButton", MainUI.Button(go.transform, "ClearSearch", lobbies.ClearSearch));
            MainUI.Button(go.transform, "Refresh", lobbies.RefreshGameList);
            MainUI.Button(go.transform, "JoinViaCode", lobbies.JoinViaCode);
            MainUI.Button(go.transform, "Create", lobbies.CreateCustomGame);
            SwapTo(MainUI.Button(go.transform, "Back"), panels, play);
            var lobbyDebugger = Scenes.Child<LobbyDebugger>(go, "LobbyDebugger");
            lobbyDebugger.text = lobbyDebugger.gameObject.AddComponent<Text>();
            return menu;
        }

        /// <summary>An on/off switch: a uGUI Button with a WELVERENToggle, its animator and "On"/"Off" label.</summary>
        static WELVERENToggle Toggle(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<Button>();
            var toggle = go.AddComponent<WELVERENToggle>();
            Scenes.Set(toggle, "toggle_anim", go.AddComponent<Animator>());
            Scenes.Set(toggle, "onOffText", Scenes.Child<TextMeshProUGUI>(go, "OnOff"));
            return toggle;
        }

        /// <summary>A button's persistent call with an object of its own template as the argument: a clone's call gets the clone, as Unity's does.</summary>
        static void OnClick<T>(WELVERENButton button, T arg, System.Action<T> call) where T : Object
        {
            button.Button.onClick.AddPersistentListener((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), arg, call.Method));
        }

        /// <summary>A button's "Text" label.</summary>
        static TextMeshProUGUI Label(WELVERENButton button) => ((TextMeshProUGUI[])Scenes.Get(button, "texts"))[0];

        static void ConnectToRegion(RegionButton button) => button.GetComponentInParent<ChangeRegion>().ConnectToRegion(button);

        static void SwitchTeam(LobbyPlayer row) => row.GetComponentInParent<WELVERENLobby>().SwitchTeam(row);

        static void ViewProfile(LobbyPlayer row)
        {
            var profile = Object.FindObjectsOfType<ViewProfile_Menu>(true)[0];
            profile.ViewPlayer(row);
            profile.GetComponent<WELVERENMenu>().OpenMenu();
        }

        static void JoinCustomGame(CustomGameListing listing) => listing.GetComponentInParent<CustomLobbies_Menu>().JoinCustomGame(listing);
    }
}
