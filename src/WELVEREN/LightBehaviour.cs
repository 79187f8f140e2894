/*
 * Keeps a static registry of the lights enabled during a game and changes their materials and
 * intensity together. A light joins the list in OnEnable only when a game mode exists, and leaves
 * it when destroyed. AddPower raises a shared power level that sets every registered light to a
 * quarter, then half, then full default intensity. In DaddysNightmare, lights start dark with
 * their Light components disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class LightBehaviour : MonoBehaviour
    {
        static List<LightBehaviour> activeLightBehaviours = new List<LightBehaviour>();

        /// <summary>
        /// Counts AddPower calls across all lights; it starts again from zero when a different
        /// game mode instance calls AddPower.
        /// </summary>
        private static int DNPowerLevel = 0;
        /// <summary>
        /// The game mode that DNPowerLevel is counted for; AddPower compares it by reference.
        /// </summary>
        private static object powerGameMode;
        [SerializeField] Material lightOn;
        [SerializeField] Material lightOff;

        [SerializeField] Light lightComponent;
        MeshRenderer lightMesh;
        SkinnedMeshRenderer skinnedLightMesh;
        
        public static IReadOnlyList<LightBehaviour> ActiveLightBehaviours => activeLightBehaviours.AsReadOnly();

        float defaultLightIntensity;

        private void Awake()
        {
            if(lightComponent == null)
            {
                lightComponent = GetComponent<Light>();
            }
            // Captured once, so AddPower scales from the authored intensity rather than from an
            // already reduced one.
            defaultLightIntensity = lightComponent.intensity;
        }

        private void OnEnable()
        {
            //Lights cannot be active during the main menu since they can trigger events that need a gamemode's reference
            if (!GameMode.instance)
                return;

            if (lightMesh == null)
            {
                lightMesh = GetComponent<MeshRenderer>();
            }
            
            if (skinnedLightMesh == null)
            {
                skinnedLightMesh = GetComponent<SkinnedMeshRenderer>();
            }

            if (GameMode.instance is DaddysNightmare)
            {
                SetLightMaterial(false);
            }
            // The check keeps a re-enabled light from being added twice.
            if (!activeLightBehaviours.Contains(this))
            {
                activeLightBehaviours.Add(this);
            }
        }

        private void OnDestroy()
        {
            activeLightBehaviours.Remove(this);
        }

        public static void AddPower()
        {
            if (!ReferenceEquals(powerGameMode, GameMode.instance))
            {
                powerGameMode = GameMode.instance;
                DNPowerLevel = 0;
            }
            DNPowerLevel += 1;
            for (int i = 0; i < activeLightBehaviours.Count; i++)
            {
                // Example: a default intensity of 8 becomes 2 after the first call, 4 after the
                // second, and 8 from the third call on.
                if(DNPowerLevel == 1)
                {
                    activeLightBehaviours[i].lightComponent.intensity = activeLightBehaviours[i].defaultLightIntensity / 4;
                }
                else if(DNPowerLevel == 2)
                {
                    activeLightBehaviours[i].lightComponent.intensity = activeLightBehaviours[i].defaultLightIntensity / 2;
                }
                else
                {
                    activeLightBehaviours[i].lightComponent.intensity = activeLightBehaviours[i].defaultLightIntensity;
                }
                
                ActiveLightBehaviours[i].SetLightMaterial(true);
            }
        }

        public static void TurnOnAllLights()
        {
            // Changes materials and, in DaddysNightmare, Light components, but leaves intensity as
            // it is.
            for (int i = 0; i < ActiveLightBehaviours.Count; i++)
            {
                ActiveLightBehaviours[i].SetLightMaterial(true);
            }
        }

        public void SetLightMaterial(bool on)
        {
            if (lightMesh)
            {
                lightMesh.material = on ? lightOn : lightOff;
            }

            if (skinnedLightMesh)
            {
                skinnedLightMesh.material = on ? lightOn : lightOff;
            }

            // Turn the light component off if this is DaddysNightmare
            if (lightComponent && (GameMode.instance is DaddysNightmare))
            {
                lightComponent.enabled = on;
            }
            
        }
    }
}
