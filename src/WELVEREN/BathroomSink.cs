/*
 * Simulates a bathroom sink from four valves: cold and hot taps, a shut-off valve and a drain
 * plug, each read every frame through its _ValveState. Update sets the WaterZone fill speed,
 * switches the cold and hot TemperatureZone objects, starts or stops filling according to the
 * plug, and plays the on and off sounds once per change through the soundOn latch. It also drives
 * the water particles and then the steam effects. IsLeaking and IsOverflowing answer from the same
 * valve states for callers of LeakingInterface and OverflowInterface.
 */
using UnityEngine;

namespace WELVEREN
{
public class BathroomSink : MonoBehaviour, LeakingInterface, OverflowInterface
{
    [SerializeField] Valve drainPlug;
    [SerializeField] Valve shutOffValve;

    [SerializeField] GameObject sinkAudioEmitter;

    [SerializeField] TextureAnimate waterAnimate;

    public TemperatureZone coldtemperatureZone; 
    public TemperatureZone hottemperatureZone; 

    public GameObject zoneObject;
    public WaterZone waterZone;
    
    public Valve cold;
    public Valve hot;
    /// <summary>
    /// Latch shared by the cold and hot branches, so opening both taps in one frame plays the on
    /// sound once; the stop branch clears it.
    /// </summary>
    public bool soundOn;
    string bathroomSinkOn = "Bathroom_Sink_TurnWaterOn";
    string bathroomSinkOff = "Bathroom_Sink_TurnWaterOff";   

    [SerializeField] ParticleSystem sinkEffect; 
    [SerializeField] ParticleSystem hotSteam; 
    [SerializeField] ParticleSystem okSteam;

    float defaultEmissionRate; 

    private void Awake()
    {
        // The inspector emission rate is captured once, so the later tripling in Update scales
        // from it instead of compounding frame after frame.
        defaultEmissionRate = sinkEffect.emissionRate; 
    }
    void Update()
    {
        // This fill speed is provisional: when the shut-off is off or both taps are off, the block
        // further down overwrites it with 2 or 0 in the same frame.
        if (cold._ValveState == Valve.ValveState.On && hot._ValveState == Valve.ValveState.On)
        {
            waterZone.fillSpeed = 1f; 
            zoneObject.SetActive(false);
        }  
        else
        {
            waterZone.fillSpeed = 0.5f;
            zoneObject.SetActive(true);
        }

        if (cold._ValveState == Valve.ValveState.On && shutOffValve._ValveState == Valve.ValveState.On)
        {
            coldtemperatureZone.gameObject.SetActive(true);
            if (soundOn == false)
            {
                SoundManager.PlaySound(bathroomSinkOn, sinkAudioEmitter);
                soundOn = true;
            }
            if (drainPlug != null)
            {
                // A plug in On starts the zone filling and Off stops it; any other plug state
                // leaves filling as it was.
                if (drainPlug._ValveState == Valve.ValveState.On)
                {
                    waterZone.StartFill();
                }
                else if (drainPlug._ValveState == Valve.ValveState.Off)
                {
                    waterZone.StopFill();
                }
            }
            if(sinkEffect.isPlaying == false)
            { 
                sinkEffect.Play();
            }
        }
            
        else
        {
            coldtemperatureZone.gameObject.SetActive(false);
        }

        if (hot._ValveState == Valve.ValveState.On && shutOffValve._ValveState == Valve.ValveState.On)
        {
            hottemperatureZone.gameObject.SetActive(true);
            if (soundOn == false)
            {
                SoundManager.PlaySound(bathroomSinkOn, sinkAudioEmitter);
                soundOn = true;
            }
            if (drainPlug._ValveState == Valve.ValveState.On)
            {
                waterZone.StartFill();
            }
            if (drainPlug._ValveState == Valve.ValveState.Off)
            {
                waterZone.StopFill();
            }
            if (sinkEffect.isPlaying == false)
            { 
                sinkEffect.Play();
            }
        }

        else
        {
            hottemperatureZone.gameObject.SetActive(false);
        }

        if (sinkEffect.isPlaying) 
        { 
            // With both taps open the base rate triples, e.g. a default of 10 becomes 30; with one
            // tap it returns to the default.
            sinkEffect.emissionRate = hot._ValveState == Valve.ValveState.On && cold._ValveState == Valve.ValveState.On ? defaultEmissionRate * 3 : defaultEmissionRate;
        }

        // Water stops when the shut-off is closed or neither tap runs. With the plug Off the zone
        // stops filling and the texture scrolls at 0.01; otherwise fill speed drops to 0 and
        // scrolling slows to 0.001.
        if (shutOffValve._ValveState == Valve.ValveState.Off || (cold._ValveState == Valve.ValveState.Off && hot._ValveState == Valve.ValveState.Off))
        {
            waterZone.fillSpeed = 2f; 
            if (drainPlug._ValveState == Valve.ValveState.Off)
            {
                waterAnimate.SetOffsetSpeed(0, 0.01f);
                waterZone.StopFill();
            }
            else
            {
                waterZone.fillSpeed = 0f;
                waterAnimate.SetOffsetSpeed(0, 0.001f);
            }

            if (soundOn == true)
            {
                SoundManager.PlaySound(bathroomSinkOff, sinkAudioEmitter);
                soundOn = false; 
            }

            if (sinkEffect.isPlaying)
            { 
                sinkEffect.Stop(); 
            }
        }

        Update_SteamEffects(); 

    }

    private void Update_SteamEffects() 
    { 
        // Any steam needs both the shut-off and the hot tap open. Hot alone shows hotSteam, while
        // hot plus cold swaps to okSteam, and each effect is started only if it is not already
        // playing.
        if (shutOffValve._ValveState == Valve.ValveState.Off || hot._ValveState == Valve.ValveState.Off) 
        {
            if (hotSteam.isPlaying) 
            { 
                hotSteam.Stop(); 
            }
            if (okSteam.isPlaying) 
            { 
                okSteam.Stop(); 
            }
            return; 
        }

        if(hot._ValveState == Valve.ValveState.On && cold._ValveState == Valve.ValveState.Off) 
        { 
            if(!hotSteam.isPlaying)
            {
                hotSteam.Play();
            }
            if(okSteam.isPlaying) 
            { 
                okSteam.Stop(); 
            }
        }

        if(cold._ValveState == Valve.ValveState.On && hot._ValveState == Valve.ValveState.On) 
        {
            if(hotSteam.isPlaying) 
            { 
                hotSteam.Stop(); 
            } 
            if(!okSteam.isPlaying) 
            {
                okSteam.Play(); 
            }
        }
    }

    /// <summary>
    /// Reports a leak while water runs (shut-off on and at least one tap on) with the drain plug in
    /// Off; every other combination gives false.
    /// </summary>
    public bool IsLeaking()
    {
        if (shutOffValve._ValveState == Valve.ValveState.On)
        {
            if (hot._ValveState == Valve.ValveState.On || cold._ValveState == Valve.ValveState.On)
            {
                return drainPlug._ValveState == Valve.ValveState.Off;
            }

        }
        return false;
    }

    /// <summary>
    /// Uses the same running-water test, but with the plug On it counts as overflowing once the
    /// zone's fill time reaches 0.95.
    /// </summary>
    public bool IsOverflowing()
    {
        if (shutOffValve._ValveState == Valve.ValveState.On)
        {
            if (hot._ValveState == Valve.ValveState.On || cold._ValveState == Valve.ValveState.On)
            {
                if (drainPlug._ValveState == Valve.ValveState.On)
                {
                    return waterZone.GetFillTime() >= (0.95f);
                }
            }
        }
        return false;
    }
}
}
