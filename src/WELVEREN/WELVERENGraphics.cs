using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELVEREN
{
    /// <summary>
    /// Singleton holder for graphics configs. Static accessors dereference instance, so they throw
    /// if used before Awake has run.
    /// </summary>
    public class WELVERENGraphics : MonoBehaviour
    {
        [SerializeField, Homebrew.Foldout("Graphics Configs", false)]
        MasterGraphicsConfig masterConfig;

        [SerializeField, Homebrew.Foldout("Development", false)]
        SpecificGraphics developmentGraphics;
        SpecificGraphics currentGraphics;

        static WELVERENGraphics instance;


        public static MasterGraphicsConfig MasterConfig { get { return instance.masterConfig; } }
        public static SpecificGraphics CurrentGraphics
        {
            get
            {
                return instance.currentGraphics;
            }
        }

        // Global way to check graphics options
        // The important thing here is if you're in game you want CurrentGraphics
        // If you want reflections somewhere not in a game please use this global setting
        public static bool Reflections
        {
            get
            {
                // This goes through Unity's object bool conversion, so a destroyed config counts
                // as absent.
                if (instance.currentGraphics)
                {
                    return instance.currentGraphics.Reflections;
                }
                else
                {
                    // Outside a game, the first party member's saved setting is used. With no
                    // party members it is false.
                    return PartyManager.PartySize > 0 && PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.reflections;
                }
            }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // Only the surviving instance subscribes, so the callback fires once per scene
                // load.
                SceneManager.sceneLoaded += SetupMenuGraphics;
            }
            else
            {
                // Destroys duplicates that arrive with later scene loads, so the first instance
                // persists.
                Destroy(gameObject);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            if (DeveloperMode.IsOn)
            {
                currentGraphics = developmentGraphics;
                // In developer mode the development profile is fixed, and scene loads leave it
                // untouched.
                developmentGraphics.Apply(PPFXProfiles.GetPPFXProfiles());
            }
        }

        void ApplyGraphics()
        {
            
        }

        // Scene loaded callback
        public void SetupMenuGraphics(Scene arg0, LoadSceneMode arg1)
        {
            if (DeveloperMode.IsOn) { return; }

            // Swap graphics auto based on menu or not
            if (arg0.name != "Menu")
            {
                // Only non-menu scenes apply graphics.
                ApplyGraphics();
            }
        }
    }
}
