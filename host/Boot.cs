// The logo scene and the managers prefab that its ManagersSpawner spawns.
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using WELVEREN;

namespace Host
{
    /// <summary>
    /// Builds scenes and assets in code. Logo sets up the first scene. RegisterAssets puts the
    /// party colours and the Discord object into Resources. Managers builds the shared managers
    /// prefab once and caches it until Forget clears it.
    /// </summary>
    public static class Boot
    {
        /// <summary>The first scene: the logo fader that loads the menus and the house, and the managers.</summary>
        public static void Logo()
        {
            var canvas = new GameObject("Logo_Canvas");
            canvas.AddComponent<Canvas>();
            var fade = new GameObject("Fader");
            fade.transform.SetParent(canvas.transform, false);
            fade.AddComponent<Image>();
            // The Fader reads the Image added just above on this same object, under the canvas.
            var fader = fade.AddComponent<Fader>();
            fader.onStartCall = Fader.OnStartCall.FadeLogoInAndOut;
            fader.displayTime = 1;
            // Scenes.Child makes an "Eyes" object under the canvas, not under the Fader, and hands
            // back its Image.
            fader.eyes = Scenes.Child<Image>(canvas, "Eyes");
            // Reading Managers here builds the prefab on the first call and reuses the cached one
            // after that.
            new GameObject("ManagersSpawner").AddComponent<ManagersSpawner>().managers = Managers;
        }

        /// <summary>The assets the boot loads from Resources.</summary>
        public static void RegisterAssets()
        {
            // Each colour's index becomes its path suffix, so the second colour, the blue one, is
            // registered at "Party/Colors/1".
            Color[] colors = { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.3f), new Color(0.9f, 0.8f, 0.2f) };
            for (int i = 0; i < colors.Length; i++)
            {
                // Each pass creates a new asset, so no two colour entries share an instance.
                var c = ScriptableObject.CreateInstance<PlayerColors_Data>();
                c.CursorColor = c.BorderColor = colors[i];
                c.BackgroundColor = Color.white;
                Resources.Register("Party/Colors/" + i, c);
            }
            Resources.Register("DISCORD", EngineLoop.Asset(() => new GameObject("DISCORD").AddComponent<DiscordRichPresence>().gameObject));
        }

        /// <summary>
        /// Stays null until Managers is first read, and goes back to null after Forget.
        /// </summary>
        static GameObject managers;

        /// <summary>The DontDestroyOnLoad managers, one prefab as the spawners hand it on.</summary>
        public static GameObject Managers => managers ??= EngineLoop.Asset(() =>
        {
            var go = new GameObject("Managers");
            go.AddComponent<PhotonView>();
            go.AddComponent<GameManager>();
            go.AddComponent<NetworkManager>().playerNames = Data.RandomNames();
            go.AddComponent<GameSaver>();
            go.AddComponent<SteamHandler>();
            go.AddComponent<SoundManager>();
            go.AddComponent<Globals>();
            go.AddComponent<WELVERENGraphics>();
            go.AddComponent<WELVERENAchievementManager>().achievements = Data.Achievements();
            // GetComponent finds the WELVERENGraphics added a few lines up, so this step has to
            // come after that AddComponent.
            Scenes.Set(go.GetComponent<WELVERENGraphics>(), "developmentGraphics", ScriptableObject.CreateInstance<SpecificGraphics>());
            // Profile creates a new instance on each call, so the four entries are four separate
            // profiles.
            Scenes.Set(go.AddComponent<PPFXProfiles>(), "profiles", new[] { Profile(), Profile(), Profile(), Profile() });
            Prefabs.AddManagers(go);
            var factory = go.AddComponent<PartyManagerFactory>();
            factory.partyManager_no_platform = PartyManager<PartyManager, PartyMember>("PartyManager");
            factory.steamManager = PartyManager<SteamPartyManager, SteamPartyMember>("SteamPartyManager");
            return go;
        });

        /// <summary>
        /// M is used only as the member's component type and, through its type name, as its
        /// object's name, such as "SteamPartyMember".
        /// </summary>
        static T PartyManager<T, M>(string name) where T : PartyManager where M : PartyMember
        {
            var manager = new GameObject(name).AddComponent<T>();
            manager.devPlayers = Data.DevPlayers();
            var member = new GameObject(typeof(M).Name).AddComponent<M>();
            member.MenuControls = member.gameObject.AddComponent<PartyMemberMenuControls>();
            // Points the menu controls back at their member, so the two refer to each other before
            // the member is handed to the manager as its prefab.
            Scenes.Set(member.MenuControls, "partyMember", member);
            Scenes.Set(manager, "partyMemberPrefab", member);
            return manager;
        }

        /// <summary>A post-processing profile per local player.</summary>
        static UnityEngine.PostProcessing.PostProcessingProfile Profile() => ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>();

        /// <summary>Forgets the prefabs, for a test's fresh engine.</summary>
        public static void Forget() => managers = null;
    }
}
