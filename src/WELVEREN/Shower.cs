/*
 * Drives a bathtub-and-shower fixture from four valves, polled every frame in Update. Water runs
 * only while the temperature valve is off Neutral and the shut-off valve is not Off. The
 * tub-or-shower valve then picks which particle stream, spray zone and sound loop are live, and
 * the plug valve decides whether the tub's water zone fills. The temperature valve also chooses
 * hot or cold zones and the steam effect. IsOverflowing reports a plugged, running tub that is
 * nearly full.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Shower : WELVERENObject, OverflowInterface
    {
        [SerializeField]
        [Homebrew.Foldout("Shower Setup", true)]
        private Valve tubOrShower;
        [SerializeField]
        [Homebrew.Foldout("Shower Setup", true)]
        private Valve waterPlug;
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
        [Homebrew.Foldout("Shower Setup", false)]
        [SerializeField]
        private ParticleSystem hotSteam;
        [SerializeField]
        private ParticleSystem showerWater;
        [SerializeField]
        private ParticleSystem tubWater;
        [SerializeField]
        private TemperatureZone showerWaterSpray;
        [SerializeField]
        private TemperatureZone tubWaterSpray;
        [SerializeField]
        private WaterZone tubWaterZone;
        private SoundEventLoop tubWaterLoop = new SoundEventLoop("Bathtub_Water_On", "Bathtub_Water_Off");
        private SoundEventLoop showerWaterLoop = new SoundEventLoop("Shower_Water_On", "Shower_Water_Off");
        private SoundEventLoop drainLoop = new SoundEventLoop("Bathtub_Drain", "Bathtub_Drain_Stop");
        

        protected virtual void Update()
        {
            // Update_ShowerOrTub turns one spray on. Update_TemperatureZone then sets the sprays'
            // temperature, or turns both off when the water stops.
            Update_ShowerOrTub();
            Update_TemperatureZone();
            Update_SteamEffects();
            Update_SoundEvents();
        }

        void Update_TemperatureZone()
        {
            if (temperatureValve._ValveState != TemperatureValve.ValveState.Neutral && shutOffValve._ValveState != Valve.ValveState.Off)
            {
                // Inside this branch the ambient zone is active only for Hot or Cold.
                temperatureZone.gameObject.SetActive(temperatureValve._ValveState == TemperatureValve.ValveState.Cold || temperatureValve._ValveState == TemperatureValve.ValveState.Hot);

                if (temperatureValve._ValveState == TemperatureValve.ValveState.Hot)
                {
                    // Both sprays get the temperature, the inactive one too.
                    temperatureZone.ChangeToHot();
                    tubWaterSpray.ChangeToHot();
                    showerWaterSpray.ChangeToHot();
                }
                else if (temperatureValve._ValveState == TemperatureValve.ValveState.Cold)
                {
                    temperatureZone.ChangeToCold();
                    tubWaterSpray.ChangeToCold();
                    showerWaterSpray.ChangeToCold();
                }
                else if (temperatureValve._ValveState == TemperatureValve.ValveState.Neutral)
                {
                    showerWaterSpray.gameObject.SetActive(false);
                    tubWaterSpray.gameObject.SetActive(false);
                }
            }
            else
            {
                // With no water running, no spray or temperature zone stays active.
                showerWaterSpray.gameObject.SetActive(false);
                tubWaterSpray.gameObject.SetActive(false);
                temperatureZone.gameObject.SetActive(false);
            }
        }
        void Update_ShowerOrTub()
        {
            if (temperatureValve._ValveState != TemperatureValve.ValveState.Neutral && shutOffValve._ValveState != Valve.ValveState.Off)
            {
                // Filling follows the plug: On fills the tub, and any other state stops filling.
                if (waterPlug._ValveState == Valve.ValveState.On)
                {
                    tubWaterZone.StartFill();
                }
                else
                {
                    tubWaterZone.StopFill();
                }

                // Off on this valve selects the tub spout; any other state selects the shower
                // head.
                if (tubOrShower._ValveState == Valve.ValveState.Off)
                {
                    // The isPlaying checks mean Play and Stop are issued only when a stream's
                    // state has to change, not every frame.
                    if (showerWater.isPlaying)
                        showerWater.Stop();
                    if (!tubWater.isPlaying)
                        tubWater.Play();

                    showerWaterSpray.gameObject.SetActive(false);
                    tubWaterSpray.gameObject.SetActive(true);
                }
                else
                {
                    if (!showerWater.isPlaying)
                        showerWater.Play();
                    if (tubWater.isPlaying)
                        tubWater.Stop();

                    showerWaterSpray.gameObject.SetActive(true);
                    tubWaterSpray.gameObject.SetActive(false);
                }
            }
            else
            {
                // With the water off, filling is stopped only when the plug is not On. A plugged
                // tub gets neither StartFill nor StopFill from this branch.
                if (waterPlug._ValveState != Valve.ValveState.On)
                {
                    tubWaterZone.StopFill();
                }
                if (showerWater.isPlaying)
                    showerWater.Stop();
                if (tubWater.isPlaying)
                    tubWater.Stop();

                showerWaterSpray.gameObject.SetActive(false);
                tubWaterSpray.gameObject.SetActive(false);
            }
        }
        void Update_SteamEffects()
        {
            // Hot water gives hot steam, and Neutral with the shut-off open gives the milder
            // steam. Cold or a closed shut-off gives none.
            if (temperatureValve._ValveState == TemperatureValve.ValveState.Hot && shutOffValve._ValveState != Valve.ValveState.Off)
            {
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
            if (temperatureValve._ValveState != TemperatureValve.ValveState.Neutral && shutOffValve._ValveState != Valve.ValveState.Off)
            {
                if (tubOrShower._ValveState == Valve.ValveState.Off)
                {
                    // The loops are told to play or stop on every frame, each with its matching
                    // water object passed in.
                    tubWaterLoop.Play(tubWater.gameObject);
                    showerWaterLoop.Stop(showerWater.gameObject);
                }
                else
                {
                    tubWaterLoop.Stop(tubWater.gameObject);
                    showerWaterLoop.Play(showerWater.gameObject);
                }
            }
            else
            {
                showerWaterLoop.Stop(showerWater.gameObject);
                tubWaterLoop.Stop(tubWater.gameObject);
            }

            // The drain sound plays only with the plug Off and a fill time above 0.05. For
            // example, 0.3 plays it and 0.02 stops it.
            if (waterPlug._ValveState == Valve.ValveState.Off)
            {
                if (tubWaterZone.GetFillTime() > 0.05f)
                {
                    drainLoop.Play(waterPlug.gameObject);
                }
                else
                {
                    drainLoop.Stop(waterPlug.gameObject);
                }
            }
            else
            {
                drainLoop.Stop(waterPlug.gameObject);
            }
        }

        public bool IsOverflowing()
        {
            // Overflowing needs running water, the plug On and a fill time above 0.95; any failing
            // condition gives false.
            if (temperatureValve._ValveState != TemperatureValve.ValveState.Neutral && shutOffValve._ValveState != Valve.ValveState.Off && waterPlug._ValveState == Valve.ValveState.On && tubWaterZone.GetFillTime() > 0.95f)
            {
                return true;
            }
            return false;
        }
    }

}
