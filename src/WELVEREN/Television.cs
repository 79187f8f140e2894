/*
 * A TV that switches itself on and off in the DaddysNightmare game mode. While off it counts
 * nextOnTime down and then turns on. While on it sets a random spotlight intensity each frame,
 * counts nextOffTime down, and then turns off. Turning on puts the nightmare material in the
 * screen's second material slot and starts the video and light. Turning off puts the game material
 * back and stops them. Each switch picks the next wait at random from its min/max range.
 */
using UnityEngine;
using UnityEngine.Video;

namespace WELVEREN
{
    public class Television : MonoBehaviour
    {
        #region Declarations
        public MeshRenderer myScreen;
        public VideoPlayer videoPlayer;
        public Material gameMaterial;

        public Light spookyLight;

        [SerializeField]
        public float spotlightIntensity;
        [SerializeField]
        public float spotlightIntensityHigh = 0.5f;
        [SerializeField]
        public float spotlightIntensityLow = 0.4f;

        public Material daddyNightmareMaterial;

        [SerializeField]
        private string tvOnSound;
        [SerializeField]
        private string tvOffSound;

        [SerializeField]
        protected float minOnTime;
        [SerializeField]
        protected float maxOnTime;
        [SerializeField]
        protected float minOffTime;
        [SerializeField]
        protected float maxOffTime;

        public float nextOnTime;
        public float nextOffTime;

        public bool tvOn = false;
        public bool EnableChange = false;

        private Material[] mats;

        private bool isDaddysNightmare;
        #endregion

        #region Unity
        public void Start()
        {
            // The screen gets gameMaterial only during InGame with a game mode present. Outside
            // InGame, isDaddysNightmare stays false and Update does nothing.
            if (GameManager.instance && GameManager.instance.GetGameState() == GameManager.GameState.InGame)
            {
                if (GameMode.instance)
                {
                    // Renderer.materials returns a copy of the array, so the changed array has to
                    // be assigned back before it shows.
                    mats = myScreen.materials;
                    mats[1] = gameMaterial;
                    myScreen.materials = mats;
                }

                isDaddysNightmare = GameMode.instance != null && GameMode.instance is DaddysNightmare;
            }
        }

        public void Update()
        {
            if (isDaddysNightmare)
            {
                if (tvOn == false)
                {
                    // If nextOnTime starts at 0 or less, the TV turns on in the first frame of the
                    // mode.
                    if (nextOnTime > 0)
                        nextOnTime -= Time.deltaTime;

                    if (nextOnTime <= 0)
                    {
                        nextOnTime = 0;
                        ChangeScreenOn();
                    }
                }
                else
                {
                    // A new random intensity every frame, between the Low and High defaults of 0.4
                    // and 0.5, gives the light its flicker.
                    spotlightIntensity = Random.Range(spotlightIntensityLow, spotlightIntensityHigh);
                    spookyLight.intensity = spotlightIntensity;

                    if (nextOffTime > 0)
                        nextOffTime -= Time.deltaTime;

                    if (nextOffTime <= 0)
                    {
                        nextOffTime = 0;
                        ChangeScreenOff();
                    }
                }
            }
        }

        public void ChangeScreenOn()
        {
            // A repeated call while the TV is already on does nothing.
            if (tvOn == false)
            {
                tvOn = true;
                Material[] mymats = myScreen.materials;

                mymats[1] = daddyNightmareMaterial;
                spookyLight.enabled = true;
                videoPlayer.enabled = true;
                videoPlayer.Play();
                myScreen.materials = mymats;
                SoundManager.PlaySound(tvOnSound, gameObject);
                // Mathf.Abs keeps the wait non-negative even if the range is set with negative
                // values; the same holds for nextOnTime in ChangeScreenOff.
                nextOffTime = Mathf.Abs(Random.Range(minOffTime, maxOffTime));
            }
        }

        public void ChangeScreenOff()
        {
            Material[] mymats = myScreen.materials;
            spookyLight.enabled = false;

            mymats[1] = gameMaterial;
            myScreen.materials = mymats;
            SoundManager.PlaySound(tvOffSound, gameObject);
            videoPlayer.Stop();
            videoPlayer.enabled = false;
            nextOnTime = Mathf.Abs(Random.Range(minOnTime, maxOnTime));
            tvOn = false;
        }
        #endregion
    }
}
