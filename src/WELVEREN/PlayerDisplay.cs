/*
 * Renders a player's baby or daddy model into an off-screen texture that UI can show. GetDisplay
 * pools instances in a static list, reactivating an inactive one before instantiating a new prefab
 * copy. Each instance shifts itself in the world on Awake and owns a RenderTexture that its camera
 * draws into. A static field records the one display whose light is lit: a display claims it on
 * enable, and Update turns every other display's light off. The DisplayPlayer overloads set up the
 * two model swappers, either from saved customization or from networked player properties, and
 * move them to layer Transparent_FX.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class PlayerDisplay : MonoBehaviour
    {
        /// <summary>
        /// Layer index passed to SetLayerRecursively; index 1 is Unity's built-in TransparentFX
        /// layer.
        /// </summary>
        protected const int Transparent_FX = 1;

        [SerializeField]
        private int renderResolution_X = 1024;
        [SerializeField]
        private int renderResolution_Y = 1024;

        

        [SerializeField] private Camera cam;
        [SerializeField] private ModelSwapper daddySwapper;
        [SerializeField] private ModelSwapper babySwapper;

        private static Light active_display_light;
        [SerializeField] private Light displayLight;

        /// <summary>
        /// Pool shared by all displays; GetDisplay adds entries and OnDestroy removes them.
        /// </summary>
        private static List<PlayerDisplay> displays = new List<PlayerDisplay>();

        private RenderTexture p_renderTexture;

        /// <summary>
        /// Reuses the first inactive display in list order. For example, with three displays where
        /// only the second is inactive, the second is activated and returned; a new one is made
        /// only when all are active.
        /// </summary>
        public static PlayerDisplay GetDisplay()
        {
            for(int i = 0; i < displays.Count; i++)
            {
                if (!displays[i].gameObject.activeSelf)
                {
                    displays[i].gameObject.SetActive(true);
                    return displays[i];
                }
            }

            // Awake runs during Instantiate or the SetActive call, both before the Add below, so
            // Awake sees a pool count that does not yet include this display.
            PlayerDisplay newDisplay = Instantiate(GamePrefabs.instance.playerDisplay);
            newDisplay.gameObject.SetActive(true);
            displays.Add(newDisplay);

            return newDisplay;
        }

        public RenderTexture RenderTexture
        {
            get { return p_renderTexture; }
        }

        void Awake()
        {
            // Offsets each new display by 5 units along x per existing pool entry: the first sits
            // at +0 and the third at +10.
            this.transform.position += Vector3.right * displays.Count * 5;
           

            // Uses a 16-bit depth buffer and ARGB32 color, 1024 by 1024 by default; the texture is
            // released in OnDestroy.
            p_renderTexture = new RenderTexture(renderResolution_X, renderResolution_Y, 16, RenderTextureFormat.ARGB32);
            p_renderTexture.Create();
            cam.targetTexture = p_renderTexture;
        }

        
        /// <summary>
        /// The most recently enabled display takes over the shared light slot.
        /// </summary>
        private void OnEnable()
        {
            active_display_light = displayLight;
            displayLight.gameObject.SetActive(true);
        }

        /// <summary>
        /// Each frame a display keeps its light on only while it owns the slot; if the slot is
        /// empty because its owner was disabled, the first display to update claims it.
        /// </summary>
        private void Update()
        {
            if(active_display_light == null)
            {
                active_display_light = displayLight;
                displayLight.gameObject.SetActive(true);
                return;
            }


            if(active_display_light != displayLight)
            {
                displayLight.gameObject.SetActive(false);
                return;
            }

            displayLight.gameObject.SetActive(true);
          
        }

        /// <summary>
        /// Empties the slot so another active display can claim it in its next Update.
        /// </summary>
        private void OnDisable()
        {
            if (active_display_light == displayLight) active_display_light = null;
        }

        /// <summary>
        /// Frees the texture's GPU memory and drops this display from the pool.
        /// </summary>
        private void OnDestroy()
        {
            p_renderTexture.Release();
            displays.Remove(this);
        }


        /// <summary>
        /// Deactivating returns the display to the pool for GetDisplay to reuse.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
        }


        /// <summary>
        /// Shows both models from the member's saved customization and activates the display.
        /// </summary>
        public void DisplayPlayer(PartyMember p)
        {
            babySwapper.gameObject.SetActive(true);
            daddySwapper.gameObject.SetActive(true);
            cam.fieldOfView = 40;
            babySwapper.SetupFromSave(p.GameSaveData.CustomizationSave);
            babySwapper.gameObject.SetLayerRecursively(Transparent_FX);
            daddySwapper.SetupFromSave(p.GameSaveData.CustomizationSave);
            daddySwapper.gameObject.SetLayerRecursively(Transparent_FX);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows only the chosen model and leaves the display's own active state as it is; a type
        /// other than Baby or Daddy changes nothing.
        /// </summary>
        public void DisplayPlayer(PartyMember p, CharacterType type)
        {
            if (type == CharacterType.Baby)
            {
                babySwapper.gameObject.SetActive(true);
                daddySwapper.gameObject.SetActive(false);
                cam.fieldOfView = 40;
                babySwapper.SetupFromSave(p.GameSaveData.CustomizationSave);
                babySwapper.gameObject.SetLayerRecursively(Transparent_FX);
          
            }
            if(type == CharacterType.Daddy)
            {
                babySwapper.gameObject.SetActive(false);
                daddySwapper.gameObject.SetActive(true);
                cam.fieldOfView = 40;
                daddySwapper.SetupFromSave(p.GameSaveData.CustomizationSave);
                daddySwapper.gameObject.SetLayerRecursively(Transparent_FX);
            }

        }

        /// <summary>
        /// Reads each cosmetic choice through NetworkPlayers, keyed by both the Photon player and
        /// LocalId, rather than from a local save.
        /// </summary>
        public void DisplayPlayer(LobbyPlayer player, CharacterType type)
        {

            if(type == CharacterType.Baby)
            {
                babySwapper.gameObject.SetActive(true);
                daddySwapper.gameObject.SetActive(false);
                cam.fieldOfView = 40;
                string skinName = NetworkPlayers.GetPlayerBabySkin(player.PhotonPlayer, player.LocalId);
                string hatName = NetworkPlayers.GetPlayerBabyHat(player.PhotonPlayer, player.LocalId);
                string glassesName = NetworkPlayers.GetPlayerBabyGlasses(player.PhotonPlayer, player.LocalId);
                float skinColor = NetworkPlayers.GetBabySkinColor(player.PhotonPlayer, player.LocalId);
                babySwapper.SetSkin(skinName, skinColor);
                babySwapper.SetHat(hatName);
                babySwapper.SetGlasses(glassesName);
                babySwapper.gameObject.SetLayerRecursively(Transparent_FX);
         
            }
            if(type == CharacterType.Daddy)
            {
                babySwapper.gameObject.SetActive(false);
                daddySwapper.gameObject.SetActive(true);
                cam.fieldOfView = 40;

                string skinName = NetworkPlayers.GetPlayerDaddySkin(player.PhotonPlayer, player.LocalId);
                string hatName = NetworkPlayers.GetPlayerDaddyHat(player.PhotonPlayer, player.LocalId);
                string glassesName = NetworkPlayers.GetPlayerDaddyGlasses(player.PhotonPlayer, player.LocalId);
                float skinColor = NetworkPlayers.GetDaddySkinColor(player.PhotonPlayer, player.LocalId);
                daddySwapper.SetSkin(skinName, skinColor);
                daddySwapper.SetHat(hatName);
                daddySwapper.SetGlasses(glassesName);
                daddySwapper.gameObject.SetLayerRecursively(Transparent_FX);
            }
        }
    }
}
