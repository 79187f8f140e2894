/*
 * Sets up lighting and fog for one character's camera before each render. Awake adds a disabled
 * StylizedFog with a custom gradient and subscribes to the global Camera pre-cull, pre-render and
 * post-render events; every callback returns early unless the camera is this object's camera.
 * Before rendering, water fog is applied at once, while weather fog blends over time from whatever
 * ramp was last shown toward the weather's gradient. Pre-cull sets ambient light and the sun from
 * the party's lighting setting, or, in DaddysNightmare mode, uses a flat ambient colour per
 * character type and enables a light that post-render turns off again. Pre-render in that mode
 * also sets reflection probe intensity.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace WELVEREN
{
    public class PreRenderController : MonoBehaviour
    {
        /// <summary>
        /// Flat ambient colours used in DaddysNightmare mode: the first for non-Daddy characters,
        /// the second for the Daddy.
        /// </summary>
        [SerializeField]
        private Color babyEnvironmentColor = new Color(0.5f, 0.45f, 0.4f);
        [SerializeField]
        private Color daddyEnvironmentColor = new Color(0.025f, 0.025f, 0.025f);

        private Character myCharacter;
        private Camera myCam;
        private Camera_WELVERENObject cameraObject;

        private RoomOcclusion currentRoom;

        [SerializeField]
        private bool fogActive;

        private Color fogColor;
        private float fogStartDistance;
        private float fogEndDistance;
        private float fogDensity;

        [SerializeField]
        private bool camInWater;

        private StylizedFog fogComponent;
        [SerializeField]
        private UnityEngine.Gradient targetFog;
        /// <summary>
        /// Working keys written each blend step; their sizes of 2 and 3 match the key counts given
        /// to the ramp gradient in Awake.
        /// </summary>
        [SerializeField]
        private UnityEngine.GradientColorKey[] currentGradientColors = new UnityEngine.GradientColorKey[2];
        [SerializeField]
        private UnityEngine.GradientAlphaKey[] currentAlphaColors = new UnityEngine.GradientAlphaKey[3];
        //Used The Gradient class just to hold previous fog.
        [SerializeField]
        private UnityEngine.Gradient previousFog = new UnityEngine.Gradient();
        /// <summary>
        /// Blend progress; it runs from 0 to just past 1, and blending stops once it passes 1.
        /// </summary>
        [SerializeField]
        private float gradientLerpTimer;
        /// <summary>
        /// Progress per second, so a full blend takes about 1 / 0.2 = 5 seconds.
        /// </summary>
        private float gradientLerpSpeed = 0.2f;

        private void Awake()
        {
            myCam = GetComponent<Camera>();
            myCharacter = GetComponentInParent<Character>();
            cameraObject = GetComponent<Camera_WELVERENObject>();
            // The fog is added at runtime and starts off; PreRender_FogRenderSettings decides each
            // frame whether it is enabled.
            fogComponent = gameObject.AddComponent<StylizedFog>();
            fogComponent.gradientSource = StylizedFog.StylizedFogGradient.Custom;
            UnityEngine.Gradient gradient = new UnityEngine.Gradient();
            gradient.alphaKeys = new UnityEngine.GradientAlphaKey[3];
            gradient.colorKeys = new UnityEngine.GradientColorKey[2];
            fogComponent.rampGradient = gradient;
            fogComponent.enabled = false;
            // These static events fire for every camera in the scene, which is why each handler
            // compares its camera with myCam.
            Camera.onPreCull += OnPreCullCallback;
            Camera.onPreRender += OnPreRenderCallback;
            Camera.onPostRender += OnPostRenderCallback;
        }

        private void OnPreRender()
        {
            PreRender_FogRenderSettings();
            PreRender_SetRoomOcclusion();
        }

        private void DisableFog(){
            fogActive = false;
        }

        public void SetCamInWater(bool inWater)
        {
            camInWater = inWater;
        }

        /// <summary>
        /// Starts a new blend only when the target gradient object changes (reference comparison).
        /// The ramp currently shown is copied into previousFog and the working keys, and the timer
        /// is reset, so a change made halfway through a blend starts from the half-blended colours
        /// rather than jumping.
        /// </summary>
        private void SetFogLerpTarget(UnityEngine.Gradient gradient)
        {
            //If it's true then we do not change the target.
            if (targetFog == gradient)
            {
                return;
            }
            targetFog = gradient;
            previousFog.SetKeys(fogComponent.rampGradient.colorKeys, fogComponent.rampGradient.alphaKeys);
            for(int i = 0; i < previousFog.colorKeys.Length; i++)
            {
                currentGradientColors[i] = previousFog.colorKeys[i];
            }
            for (int i = 0; i < previousFog.alphaKeys.Length; i++)
            {
                currentAlphaColors[i] = previousFog.alphaKeys[i];
            }
            gradientLerpTimer = 0f;
        }

        /// <summary>
        /// Advances the timer by deltaTime * 0.2; at 60 fps that is about 0.0033 per frame. Key i
        /// of previousFog is lerped with key i of targetFog, so the target needs at least 3 alpha
        /// and 2 colour keys. Mathf.Lerp clamps its factor, so the last step, with a timer just
        /// over 1, lands exactly on the target.
        /// </summary>
        private void LerpFogGradient()
        {
            if(gradientLerpTimer <= 1f)
            {
                gradientLerpTimer += Time.deltaTime * gradientLerpSpeed;

                for (int i = 0; i < currentAlphaColors.Length; i++)
                {
                    currentAlphaColors[i].alpha = Mathf.Lerp(previousFog.alphaKeys[i].alpha, targetFog.alphaKeys[i].alpha, gradientLerpTimer);
                    currentAlphaColors[i].time = Mathf.Lerp(previousFog.alphaKeys[i].time, targetFog.alphaKeys[i].time, gradientLerpTimer);
                }

                for (int i = 0; i < currentGradientColors.Length; i++)
                {
                    currentGradientColors[i].color = Color.Lerp(previousFog.colorKeys[i].color, targetFog.colorKeys[i].color, gradientLerpTimer);
                }
                fogComponent.rampGradient.SetKeys(currentGradientColors, currentAlphaColors);
                fogComponent.UpdateTextures();
            }
        }

        /// <summary>
        /// Applies a gradient immediately with no blend. It also records the gradient as targetFog,
        /// so after leaving the water SetFogLerpTarget sees a new target and fades the weather fog
        /// in from the water ramp.
        /// </summary>
        private void SetFogGradient(UnityEngine.Gradient gradient)
        {
            targetFog = gradient;
            fogComponent.rampGradient.SetKeys(gradient.colorKeys, gradient.alphaKeys);
            fogComponent.UpdateTextures();
        }

        /// <summary>
        /// The null-conditional calls skip the sun toggle when the scene has no sun set.
        /// </summary>
        private void OnPreCull_Default()
        {
            if (PartyManager.AllowLighting)
            {
                RenderSettings.ambientLight = Map.instance.whenLightingON;
                RenderSettings.sun?.gameObject.SetActive(true);
            }
            else
            {
                RenderSettings.ambientLight = Map.instance.whenLightingOFF;
                RenderSettings.sun?.gameObject.SetActive(false);
            }
        }

        private void PreRender_SetRoomOcclusion()
        {
        }

        /// <summary>
        /// Resets fogActive on each call, so fog stays off unless one branch applies. Water fog
        /// takes precedence. Weather fog also needs weather and time-of-day objects, a game mode
        /// that allows fog, weather that uses fog, and a current room. The room's outdoor flag and
        /// the time of day choose the gradient.
        /// </summary>
        private void PreRender_FogRenderSettings()
        {
            fogActive = false;
            if (camInWater)
            {
                SetFogGradient(myCharacter.cameras.waterFog);
                fogActive = true;
            }
            else if (Map.Weather != null && Map.TimeOfDay && GameMode.instance.AllowFog && Map.Weather.useFog
                && myCharacter.CurrentRoom)
            {
                fogActive = true;
                SetFogLerpTarget(Map.Weather.GetFog(myCharacter.CurrentRoom.Type == Room.RoomType.Outdoor, Map.TimeOfDay._TimeOfDay));
                LerpFogGradient();
            }
            fogComponent.enabled = fogActive;
        }

        private void OnPreCullCallback(Camera cam)
        {
            if (cam != myCam) { return; }

            // Without a game mode, lighting is left unchanged for this frame.
            if (!GameMode.instance) { return; }
            if (GameMode.instance is DaddysNightmare)
            {
                OnPreCull_DaddiesNightmare(cam);
                return;
            }
            OnPreCull_Default();
        }

        private void OnPreCull_DaddiesNightmare(Camera cam)
        {
            if (cam != myCam) { return; }

            if (!GameMode.instance || !(GameMode.instance is DaddysNightmare))
            {
                return;
            }
            // The Daddy's light is enabled just for this camera's render and is turned off again
            // in OnPostRenderCallback.
            if (myCharacter.characterType == CharacterType.Daddy)
            {
                myCharacter.daddysNightMareLight.enabled = true;
                RenderSettings.ambientMode = AmbientMode.Flat;
                RenderSettings.ambientLight = daddyEnvironmentColor;
            }
            else
            {
                RenderSettings.ambientMode = AmbientMode.Flat;
                RenderSettings.ambientLight = babyEnvironmentColor;
            }
            PreCull_Lightning();
        }

        private void PreCull_Lightning()
        {
        }

        /// <summary>
        /// Reflection probe intensity is set for the camera about to render: 0.25 for the Daddy and
        /// 0.6 for others. In a party of more than one, a non-Daddy camera leaves the intensity
        /// unchanged when any active Daddy character is owned by this client.
        /// </summary>
        private void OnPreRenderCallback(Camera cam)
        {
            if (cam != myCam) { return; }
            if (!GameMode.instance || !(GameMode.instance is DaddysNightmare))
            {
                return;
            }

            if (myCharacter.characterType == CharacterType.Daddy)
            {
                Map.instance.SetReflectionProbeIntensity(0.25f);
            }
            else
            {
                if (PartyManager.instance.PartyMembers.Count > 1)
                {
                    for (int i = 0; i < Character.ActiveCharacters.Count; i++)
                    {
                        if (Character.ActiveCharacters[i].characterType == CharacterType.Daddy
                            && Character.ActiveCharacters[i].phoView.IsMine)
                        {
                            return;
                        }
                    }
                }
                Map.instance.SetReflectionProbeIntensity(0.6f);
            }
        }

        private void OnPostRenderCallback(Camera cam)
        {
            if (cam != myCam) { return; }
            if (!GameMode.instance || !(GameMode.instance is DaddysNightmare))
            {
                return;
            }
            if (myCharacter.characterType == CharacterType.Daddy)
            {
                myCharacter.daddysNightMareLight.enabled = false;
            }
        }
    }
}
