// The "MainUI" scene: the title screen, the connecting screen, the main menu and its panels, the connection status, the prompts, the news panel, the menu background and the word filter.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Michsky.UI.Zone;
using WELVEREN;

namespace Host
{
    public static class MainUI
    {
        /// <summary>The scene's main menu, for tests: the menus it switches between are its fields.</summary>
        public static void Build()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvasGo = new GameObject("Canvas");
            var canvas = canvasGo.AddComponent<Canvas>();
            Transform root = canvasGo.AddComponent<RectTransform>();

            var prompt = new GameObject("Prompt");
            prompt.transform.SetParent(root, false);
            var promptScript = prompt.AddComponent<Prompt>();
            Scenes.Set(promptScript, "mainPrompt", PromptMenu<WELVERENPromptMenu>(prompt.transform, "MainPrompt"));
            var create = PromptMenu<CreateCustomGamePrompt>(prompt.transform, "CreateCustomGamePrompt");
            Scenes.Set(create, "gameName", Scenes.Child<TMP_InputField>(create.gameObject, "GameName"));
            Scenes.Set(promptScript, "createPrompt", create);
            var join = PromptMenu<JoinViaCodePrompt>(prompt.transform, "JoinViaCodePrompt");
            Scenes.Set(join, "roomCode", Scenes.Child<TMP_InputField>(join.gameObject, "RoomCode"));
            Scenes.Set(promptScript, "joinWithCodePrompt", join);
            Scenes.Set(promptScript, "searchPrompt", PromptMenu<WELVERENSearchPrompt>(prompt.transform, "SearchPrompt"));

            var mainMenu = new GameObject("MainMenu");
            mainMenu.transform.SetParent(root, false);
            var main = mainMenu.AddComponent<MainMenu>();
            Scenes.Set(main, "canvas", canvas);

            var loading = Menu<WELVERENMenu>(root, "GeneralLoading");
            var general = loading.gameObject.AddComponent<GeneralLoading_Menu>();
            general.Menu = loading;
            Scenes.Set(general, "status_text", Scenes.Child<TextMeshProUGUI>(loading.gameObject, "Status"));
            Scenes.Set(main, "general_loading_menu", general);
            Scenes.Set(create, "loading_screen", general);
            Scenes.Set(join, "loading_screen", general);

            // The shared cursor: it serves each member without a cursor of their own, within the canvas.
            var cursor = new GameObject("Cursor");
            cursor.SetActive(false);
            cursor.transform.SetParent(root, false);
            var welverenCursor = cursor.AddComponent<RectTransform>().gameObject.AddComponent<WELVERENCursor>();
            Scenes.Set(welverenCursor, "type", System.Enum.Parse(Scenes.Get(welverenCursor, "type").GetType(), "Shared"));
            welverenCursor.border = (RectTransform)root;
            Prefabs.Slots(cursor, welverenCursor, "tooltip");
            welverenCursor.circleCursor.AddComponent<Animator>();
            Scenes.Set(main, "cursor", welverenCursor);

            // The main panels: the play menu first, swapped for the others by MainMenu.
            var panels = Menu<MainPanelManager>(root, "MainPanels");
            Scenes.Set(main, "mainPanels", panels);
            var play = Menu<WELVERENMenu>(panels.transform, "Play");
            Scenes.Set(play.gameObject.AddComponent<Play_Menu>(), "menu", play);
            panels.panels.Add(play);
            Scenes.Set(main, "play", play);
            panels.rbBumper.AddPersistentListener(panels.NextPage);
            panels.leftBumper.AddPersistentListener(panels.PrevPage);
            var exit = Scenes.Child<ExitGame>(play.gameObject, "ExitGame");
            Scenes.Set(exit, "fade", Scenes.Child<Animator>(exit.gameObject, "Fade"));
            Button(play.transform, "Exit", exit.PromptQuitGame);
            Button(play.transform, "Classic", main.OpenClassicVersion);
            Scenes.Set(main, "splitscreen", Splitscreen(panels, play));
            Connection(panels, play);
            Scenes.Set(create, "main_panels", panels);

            // The title screen, active as the scene opens, so its Start adds party member 0 before the background's Start
            // reads the cached save; its connecting screen closes it once connected, which opens the main panels.
            var splash = Menu<SplashScreen>(root, "SplashScreen");
            splash.gameObject.SetActive(true);
            Scenes.Set(splash, "anim", splash.gameObject.AddComponent<Animator>());
            Scenes.Set(splash, "connecting", Scenes.Child<CanvasGroup>(splash.gameObject, "Connecting"));
            var connecting = Scenes.Child<ConnectingScreen>(splash.gameObject, "ConnectingScreen");
            connecting.gameObject.SetActive(false);
            Scenes.Set(connecting, "menu", splash);
            Scenes.Set(connecting, "status_text", Scenes.Child<TextMeshProUGUI>(connecting.gameObject, "Status"));
            Scenes.Set(splash, "initialConnectingScreen", connecting);
            splash.onClose.AddPersistentListener(panels.OpenMenu);
            Scenes.Set(main, "splashScreen", splash);

            // The connecting screen shown on an accepted invite or after leaving a local room.
            var reconnecting = Menu<WELVERENMenu>(root, "ConnectingScreen");
            var reconnect = reconnecting.gameObject.AddComponent<ConnectingScreen>();
            Scenes.Set(reconnect, "menu", reconnecting);
            Scenes.Set(reconnect, "status_text", Scenes.Child<TextMeshProUGUI>(reconnecting.gameObject, "Status"));
            reconnecting.onClose.AddPersistentListener(panels.OpenMenu);
            Scenes.Set(main, "connectingScreen", reconnecting);

            // The black overlay that fades over the menus at start, starts the menu music and hides itself.
            var fadeCanvas = new GameObject("FadeCanvas");
            fadeCanvas.transform.SetParent(root, false);
            var fade = Scenes.Child<Image>(fadeCanvas, "Fader");
            var fader = fade.gameObject.AddComponent<Fader>();
            fader.onStartCall = Fader.OnStartCall.FadeOut;
            fader.fadeTime = 0.5f;

            NetworkMenus.Build(main, panels, play, create, join);
            Scenes.Set(main, "background_animator", Background(News(panels)));
            SocialMenus.Build(root);
            SettingsMenus.Build(canvasGo);
            var words = ScriptableObject.CreateInstance<BannedWordsList>();
            words.CreationString = Data.BannedWords;
            words.Initialize();
            new GameObject("ForbiddenTermsChecker").AddComponent<ForbiddenTermsChecker>().bannedWords = words;
        }

        /// <summary>The splitscreen lobby (the "Splitscreen" panel) with its join bar, and the play menu's button that goes offline into it.</summary>
        static WELVERENMenu Splitscreen(MainPanelManager panels, WELVERENMenu play)
        {
            var lobby = NetworkMenus.Lobby<Local_Lobby>(panels, "Splitscreen");
            ((WELVERENButton)Scenes.Get(lobby, "exitGame_button")).onPartyMemberClicked.AddPersistentListener(lobby.ExitMenu);
            var join = Scenes.Child<PartyMemberJoiningDisplay>(lobby.gameObject, "JoinDisplay");
            Scenes.Set(join, "fill", Scenes.Child<Image>(join.gameObject, "Fill"));
            Scenes.Set(lobby, "joinDisplay", join);
            var button = Button(play.transform, "Splitscreen").gameObject.AddComponent<Splitscreen_Button>();
            var onClick = button.GetComponent<Button>().onClick;
            onClick.AddPersistentListener(button.ConnectToSplitscreen);
            onClick.AddPersistentListener(() => panels.SetSwapIndex(0));
            onClick.AddPersistentListener(() => panels.SwapOutPanel(lobby.Menu));
            return lobby.Menu;
        }

        /// <summary>The connection status over the main panels (its button reconnects while offline) and the play menu's connecting line.</summary>
        static void Connection(MainPanelManager panels, WELVERENMenu play)
        {
            var status = Scenes.Child<ConnectionStatus>(panels.gameObject, "ConnectionStatus");
            Scenes.Set(status, "button", Button(status.transform, "Reconnect", status.Reconnect));
            Scenes.Set(status, "status_text", Scenes.Child<TextMeshProUGUI>(status.gameObject, "Status"));
            var manager = Scenes.Child<ConnectionManager>(play.gameObject, "ConnectionManager");
            manager.connectionState = Scenes.Child<Text>(manager.gameObject, "State");
            manager.reconnect = Scenes.Child<Button>(manager.gameObject, "Reconnect");
            manager.reconnect.onClick.AddPersistentListener(manager.Reconnect);
        }

        /// <summary>Patch notes fetched at start, and the news panel (the main panels' second page) that shows them,
        /// with the link to the full notes and the server message: its button with the unread mark, and its sliding panel.</summary>
        static WELVERENMenu News(MainPanelManager panels)
        {
            var notes = new GameObject("PatchNotes").AddComponent<WELVERENPatchNotesWebRequest>();
            var news = Menu<WELVERENMenu>(panels.transform, "News_Menu");
            panels.panels.Add(news);
            var go = news.gameObject;
            var menu = go.AddComponent<News_Menu>();
            Scenes.Set(menu, "requestor", notes);
            Scenes.Set(menu, "player", go.AddComponent<LightShaft.Scripts.YoutubePlayer>());
            var text = Scenes.Child<TextMeshProUGUI>(go, "PatchNotes");
            Scenes.Set(menu, "patchNotes", text);
            Scenes.Set(menu, "title", Scenes.Child<TextMeshProUGUI>(go, "Title"));
            var url = Button(go.transform, "PatchNotesButton").gameObject.AddComponent<OpenURL>();
            url.GetComponent<Button>().onClick.AddPersistentListener(url.OpenURLNow);
            Scenes.Set(menu, "url", url);

            var message = Scenes.Child<ServerMessage>(go, "ServerMessage");
            message.gameObject.AddComponent<Animator>();
            Button(message.transform, "Close", () => message.SetOpenBool(false));
            var read = Button(go.transform, "MessageButton").gameObject.AddComponent<MessageButton>();
            read.serverMassage = text;
            read.greenBoi = new GameObject("Unread");
            read.greenBoi.transform.SetParent(read.transform, false);
            read.GetComponent<Button>().onClick.AddPersistentListener(read.Clicked);
            read.GetComponent<Button>().onClick.AddPersistentListener(() => message.SetOpenBool(true));
            return news;
        }

        /// <summary>The menu ambience: the background's camera shots (its animator, camera, enabler and the player's baby and daddy),
        /// its room changes, and the music fader that quiets the music while the news is open. Returns the background's animator.</summary>
        static Animator Background(WELVERENMenu news)
        {
            var go = new GameObject("Background");
            var background = go.AddComponent<BackgroundAnimatorController>();
            background.anim = go.AddComponent<Animator>();
            background.backgroundSkins = new[]
            {
                SettingsMenus.Swapper(go, true, Data.BabySkins(), Data.Hats(), Data.Glasses()),
                SettingsMenus.Swapper(go, false, Data.DaddySkins(), Data.Hats(), Data.Glasses()),
            };
            Prefabs.Slots(go, background);
            var rooms = go.AddComponent<MenuBackgroundHandler>();
            rooms.anim = background.anim;
            rooms.backgroundCamera = background.backgroundCam;
            Prefabs.Slots(go, rooms);
            Scenes.Set(go.AddComponent<MenuMusicFader>(), "newsMenu", news);
            return background.anim;
        }

        /// <summary>A closed menu: its object stays inactive until it opens.</summary>
        public static T Menu<T>(Transform parent, string name) where T : WELVERENMenu
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        /// <summary>A menu button: a uGUI Button with a WELVERENButton and its "Text" label.</summary>
        public static WELVERENButton Button(Transform parent, string name, UnityAction onClick = null) => Button<WELVERENButton>(parent, name, onClick);

        /// <summary>A menu button of a WELVERENButton kind (e.g. one that needs the connection).</summary>
        public static T Button<T>(Transform parent, string name, UnityAction onClick = null) where T : WELVERENButton
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddPersistentListener(onClick);
            var w = go.AddComponent<T>();
            Scenes.Set(w, "button", button);
            Scenes.Set(w, "texts", new[] { Scenes.Child<TextMeshProUGUI>(go, "Text") });
            return w;
        }

        /// <summary>A prompt with its title, message, accept (A) and decline (B) buttons.</summary>
        public static T PromptMenu<T>(Transform parent, string name) where T : WELVERENPromptMenu
        {
            var prompt = Menu<T>(parent, name);
            prompt.title = Scenes.Child<TextMeshProUGUI>(prompt.gameObject, "Title");
            Scenes.Set(prompt, "message", Scenes.Child<TextMeshProUGUI>(prompt.gameObject, "Message"));
            var accept = Button(prompt.transform, "Accept");
            var decline = Button(prompt.transform, "Decline");
            Scenes.Set(prompt, "accept", accept);
            Scenes.Set(prompt, "decline", decline);
            Scenes.Set(prompt, "a_button", accept);
            Scenes.Set(prompt, "b_button", decline);
            return prompt;
        }
    }
}
