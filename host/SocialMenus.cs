// The social parts of the "MainUI" scene: the profile menu (mute, block, kick) and the menu chat with its unread bubble.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using WELVEREN;

namespace Host
{
    /// <summary>
    /// Builds the lobby's profile view and menu chat in code, and supplies two shared assets: a
    /// preview rig for player images and the networked in-game chat registered under a resource
    /// path. Build adds the profile first, then the chat, under one root. Fields are filled by name
    /// through Scenes.Set and children come from Scenes.Child. Buttons come from MainUI.Button,
    /// either with a plain action or with an onPartyMemberClicked listener that receives the
    /// clicking member. The preview rig reuses SettingsMenus.Swapper, and the chat's PhotonView
    /// observes its ChatBox so Photon serializes that box with the view.
    /// </summary>
    public static class SocialMenus
    {
        /// <summary>Adds the profile menu and the menu chat under the canvas.</summary>
        public static void Build(Transform root)
        {
            Profile(root);
            Chat(root);
        }

        /// <summary>The profile menu a lobby row opens: name, wins, perks, cosmetics and the safety buttons.</summary>
        static void Profile(Transform root)
        {
            var menu = MainUI.Menu<WELVERENMenu>(root, "ViewProfile");
            var go = menu.gameObject;
            // ViewProfile_Menu sits on the same object as the WELVERENMenu that opens and closes
            // it.
            var profile = go.AddComponent<ViewProfile_Menu>();
            Scenes.Set(profile, "playerName_text", Scenes.Child<TextMeshProUGUI>(go, "PlayerName"));
            Scenes.Set(profile, "babyWins_text", Scenes.Child<TextMeshProUGUI>(go, "BabyWins"));
            Scenes.Set(profile, "daddyWins_text", Scenes.Child<TextMeshProUGUI>(go, "DaddyWins"));
            // Mute, Block and the platform-profile button receive the clicking party member, while
            // Kick and Exit are plain actions.
            var mute = MainUI.Button(go.transform, "Mute");
            mute.onPartyMemberClicked.AddPersistentListener(profile.MutePlayer);
            Scenes.Set(profile, "muteButton_button", mute);
            var block = MainUI.Button(go.transform, "Block");
            block.onPartyMemberClicked.AddPersistentListener(profile.BlockPlayer);
            Scenes.Set(profile, "blockButton_button", block);
            var platform = MainUI.Button(go.transform, "ViewPlatformProfile");
            platform.onPartyMemberClicked.AddPersistentListener(profile.ViewPlatformProfile);
            Scenes.Set(profile, "viewProfile_button", platform);
            Scenes.Set(profile, "kickPlayer_button", MainUI.Button(go.transform, "Kick", profile.KickPlayer));
            Scenes.Set(profile, "exitButton", MainUI.Button(go.transform, "Exit", menu.CloseMenu));
            // Child and field names come from concatenation: baby yields babyDisplay,
            // baby_display, babyPerks and baby_perks, and daddy yields the daddy counterparts.
            foreach (var type in new[] { "baby", "daddy" })
            {
                var display = Scenes.Child<PlayerDisplay_Image>(go, type + "Display");
                // Only the RawImage is set here; unlike the customization preview, no
                // specificDisplay is assigned.
                Scenes.Set(display, "image", display.gameObject.AddComponent<RawImage>());
                Scenes.Set(profile, type + "_display", display);
                Scenes.Set(profile, type + "_perks", NetworkMenus.Perks(go, type + "Perks"));
            }
        }

        /// <summary>The preview rig the profile's images take from the pool: a camera, its light, and a baby and a daddy
        /// that wear any of the customization's skins.</summary>
        public static PlayerDisplay Display() => EngineLoop.Asset(() =>
        {
            // Unlike the customization preview, this rig fetches separate lists from Data for each
            // swapper and is given no parent.
            var display = new GameObject("PlayerDisplay").AddComponent<PlayerDisplay>();
            Scenes.Set(display, "cam", Scenes.Child<Camera>(display.gameObject, "Camera"));
            Scenes.Set(display, "displayLight", Scenes.Child<Light>(display.gameObject, "Light"));
            Scenes.Set(display, "babySwapper", SettingsMenus.Swapper(display.gameObject, true, Data.BabySkins(), Data.Hats(), Data.Glasses()));
            Scenes.Set(display, "daddySwapper", SettingsMenus.Swapper(display.gameObject, false, Data.DaddySkins(), Data.Hats(), Data.Glasses()));
            return display;
        });

        /// <summary>The menu chat: its input field, send button and message template, and the chat button with the unread bubble.</summary>
        static void Chat(Transform root)
        {
            var menu = MainUI.Menu<WELVERENMenu>(root, "MenuChat");
            var go = menu.gameObject;
            // The PhotonView shares the chat's object and is passed in as phoView.
            var view = go.AddComponent<PhotonView>();
            var chat = go.AddComponent<WELVERENMenuChat>();
            chat.phoView = view;
            chat.inputField = Scenes.Child<TMP_InputField>(go, "InputField");
            // The message template sits inside a Messages container, not directly under the menu.
            var messages = new GameObject("Messages");
            messages.transform.SetParent(go.transform, false);
            chat.message_prefab = Scenes.Child<TextMeshProUGUI>(messages, "Message");
            Scenes.Set(chat, "menu", menu);
            MainUI.Button(go.transform, "Send").onPartyMemberClicked.AddPersistentListener(chat.SendChatMessage);
            // CloseChat gets chat.Close through MainUI.Button and menu.CloseMenu on its Unity
            // Button's onClick, so one click runs both.
            MainUI.Button(go.transform, "CloseChat", chat.Close).Button.onClick.AddPersistentListener(menu.CloseMenu);

            // The chat button sits under root, outside the chat menu; the unread bubble lives on
            // it and points at the chat.
            var button = MainUI.Button(root, "ChatButton", menu.OpenMenu);
            var bubble = button.gameObject.AddComponent<UnreadChatBubble>();
            bubble.chatMenu = chat;
            bubble.bubble = new GameObject("Bubble");
            bubble.bubble.transform.SetParent(button.transform, false);
            bubble.unreadMessages = Scenes.Child<TextMeshProUGUI>(bubble.bubble, "Count");
        }

        /// <summary>The in-game chat each owned character instantiates through Photon: input field, chat window and speech bubble.</summary>
        public static void RegisterAssets(Skin_List babySkins, Skin_List daddySkins)
        {
            Resources.Register("Chat/ChatSystem", EngineLoop.Asset(() =>
            {
                var go = new GameObject("ChatSystem");
                go.AddComponent<RectTransform>();
                var chat = go.AddComponent<ChatSystem>();
                chat.phoView = go.AddComponent<PhotonView>();
                chat.chatInputField = Scenes.Child<TMP_InputField>(go, "ChatInputField");
                // The input field starts hidden.
                chat.chatInputField.gameObject.SetActive(false);
                chat.chatWindow = Scenes.Child<ChatWindow>(go, "ChatWindow");
                chat.chatWindow.chatRectTransform = Scenes.Child<RectTransform>(chat.chatWindow.gameObject, "Backing");
                var scroll = Scenes.Child<ScrollRect>(chat.chatWindow.chatRectTransform.gameObject, "Scroll");
                Scenes.Set(chat.chatWindow, "scrollRect", scroll);
                chat.chatWindow.layout = Scenes.Child<VerticalLayoutGroup>(scroll.gameObject, "Messages");
                // The chained assignment gives baby and daddy lines one ChatMessage template.
                chat.chatWindow.babyChatMessage = chat.chatWindow.daddyChatMessage = ChatMessage();
                chat.chatWindow.babySkins = babySkins;
                chat.chatWindow.daddySkins = daddySkins;
                chat.chatBox = Scenes.Child<MeshRenderer>(go, "ChatBox").gameObject.AddComponent<ChatBox>();
                Scenes.Child<TextMeshPro>(chat.chatBox.gameObject, "Text");
                // The ChatBox is added to the view's observed components, so Photon serializes it
                // along with the view.
                chat.phoView.ObservedComponents.Add(chat.chatBox);
                return go;
            }));
        }

        /// <summary>One line of the chat window: the sender's name, icon and message.</summary>
        static ChatMessage ChatMessage()
        {
            // A chat line is built from three children: name and message texts and an icon image.
            var line = new GameObject("ChatMessage").AddComponent<ChatMessage>();
            line.playerName = Scenes.Child<TextMeshProUGUI>(line.gameObject, "Name");
            line.playerMessage = Scenes.Child<TextMeshProUGUI>(line.gameObject, "Message");
            line.playerIcon = Scenes.Child<Image>(line.gameObject, "Icon");
            return line;
        }
    }
}
