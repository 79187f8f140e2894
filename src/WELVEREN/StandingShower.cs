/*
 * Runs a stand-alone shower from a shut-off valve and a temperature valve, polled each frame.
 * Unlike the tub version, water flows whenever the shut-off valve is not Off, even at Neutral. The
 * temperature valve then decides whether the ambient zone and spray are active, whether they are
 * hot or cold, and which steam effect plays. Update calls only the temperature and steam steps.
 * IsOverflowing reports true whenever water runs at a non-Neutral setting.
 */
using UnityEngine;

namespace WELVEREN
{
    public class StandingShower : WELVERENObject, OverflowInterface
    {
        [SerializeField]
        [Homebrew.Foldout("Shower Setup", true)]
        private Valve shutOffValve;
        [SerializeField]
        [Homebrew.Foldout("Shower Setup", false)]
        private TemperatureValve temperatureValve;
        [SerializeField]
        [Homebrew.Foldout("Shower Setup", false)]
        private TemperatureZone temperatureZone;
        [SerializeField]
        [Homebrew.Foldout("Shower Setup", false)]
        private ParticleSystem okSteam;
        [SerializeField]
        [Homebrew.Foldout("Shower Setup", false)]
        private ParticleSystem hotSteam;
        [SerializeField]
        private ParticleSystem showerWater;
        [SerializeField]
        private TemperatureZone showerWaterSpray;
        private SoundEventLoop showerWaterLoop = new SoundEventLoop("Shower_Water_On", "Shower_Water_Off");
        private SoundEventLoop drainLoop = new SoundEventLoop("Bathtub_Drain", "Bathtub_Drain_Stop");
        

        protected virtual void Update()
        {
            // The two steps read the same valves and touch separate objects, so their order does
            // not change the result.
            Update_TemperatureZone();
            Update_SteamEffects();
        }

        void Update_TemperatureZone()
        {
            if (shutOffValve._ValveState != Valve.ValveState.Off)
            {
                // Inside this branch the zone is turned on only for Hot or Cold.
                temperatureZone.gameObject.SetActive(temperatureValve._ValveState == TemperatureValve.ValveState.Cold || temperatureValve._ValveState == TemperatureValve.ValveState.Hot);

                if (temperatureValve._ValveState == TemperatureValve.ValveState.Hot)
                {
                    // Hot and Cold both start the water, enable the spray and set the same
                    // temperature on the zone and the spray.
                    showerWater.Play();
                    showerWaterSpray.gameObject.SetActive(true);
                    temperatureZone.ChangeToHot();
                    showerWaterSpray.ChangeToHot();
                }
                else if (temperatureValve._ValveState == TemperatureValve.ValveState.Cold)
                {
                    // Play is called every frame while the water runs.
                    showerWater.Play();
                    showerWaterSpray.gameObject.SetActive(true);
                    temperatureZone.ChangeToCold();
                    showerWaterSpray.ChangeToCold();
                }
                else if (temperatureValve._ValveState == TemperatureValve.ValveState.Neutral)
                {
                    // Neutral still runs the water, but with no temperature zone or spray.
                    showerWater.Play();
                    temperatureZone.gameObject.SetActive(false);
                    showerWaterSpray.gameObject.SetActive(false);
                }
            }
            else
            {
                // A closed shut-off stops the water and disables both zones.
                showerWater.Stop();
                showerWaterSpray.gameObject.SetActive(false);
                temperatureZone.gameObject.SetActive(false);
            }
        }
        void Update_SteamEffects()
        {
            // Hot gives hot steam and Neutral gives the milder steam. Cold or a closed shut-off
            // gives none.
            if (temperatureValve._ValveState == TemperatureValve.ValveState.Hot && shutOffValve._ValveState != Valve.ValveState.Off)
            {
                // Play and Stop are issued only when an effect's state has to change.
                if (!hotSteam.isPlaying)
                    hotSteam.Play();
                if (okSteam.isPlaying)
                    okSteam.Stop();

            }
            else if (temperatureValve._ValveState == TemperatureValve.ValveState.Neutral && shutOffValve._ValveState != Valve.ValveState.Off)
            {
                if (hotSteam.isPlaying)
                    hotSteam.Stop();
                if (!okSteam.isPlaying)
                    okSteam.Play();

            }
            else
            {
                if (hotSteam.isPlaying)
                    hotSteam.Stop();
                if (okSteam.isPlaying)
                    okSteam.Stop();
            }
        }
        void Update_SoundEvents()
        {
            // The shower loop plays only while the shut-off is open at a non-Neutral setting;
            // otherwise it is stopped.
            if (temperatureValve._ValveState != TemperatureValve.ValveState.Neutral && shutOffValve._ValveState != Valve.ValveState.Off)
            {
                if (temperatureValve._ValveState == TemperatureValve.ValveState.Neutral)
                {
                    showerWaterLoop.Stop(showerWater.gameObject);
                }
                else
                {
                    showerWaterLoop.Play(showerWater.gameObject);
                }
            }
            else
            {
                showerWaterLoop.Stop(showerWater.gameObject);
            }
        }

        public bool IsOverflowing()
        {
            // No fill level is checked here. Any running non-Neutral water counts as overflowing,
            // so Cold with the shut-off open returns true.
            if (temperatureValve._ValveState != TemperatureValve.ValveState.Neutral && shutOffValve._ValveState != Valve.ValveState.Off)
            {
                return true;
            }
            return false;
        }
    }

}
