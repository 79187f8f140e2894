/*
 * Runs a dishwasher as a state machine that Update drives every frame. Each frame it reads whether
 * the door is closed and whether power is on, picks one State, and then calls that state's
 * per-frame routine to set the screen text and colour, the steam, the jiggle and the sounds.
 * SetWasherState is the single path for transitions: it undoes the Running effects through
 * ExitCurrentState, does one-time entry work, and sets the door lock and the buttons' baby use.
 * Occupants caught at the end of a wash, or found dead, go into toEject and are launched out
 * through the open door together with overlapping items. Only the power flag crosses the Photon
 * stream.
 */
using System.Collections.Generic;
using Homebrew;
using TMPro;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class Dishwasher : MonoBehaviour, IPunObservable
    {
        [SerializeField]
        private Color normalColor;

        [SerializeField]
        private Color completeColor;

        [SerializeField]
        private Color errorColor;

        [SerializeField]
        private ExplosionZone knockBackZone;

        [SerializeField, Foldout("Setup", false)]
        private DishwasherZone dishwasherZone;

        [SerializeField, Foldout("Setup", false)]
        private FIMSpace.Jiggling.FJiggling_Active activeJiggle;

        [SerializeField, Foldout("Setup", false)]
        private DishwasherSettings runningEmpty;

        [SerializeField, Foldout("Setup", false)]
        private DishwasherSettings babyInsideMe;

        [SerializeField, Foldout("Setup", false)]
        private DishwasherSettings ejectingChild;

        [SerializeField, Foldout("Setup", false)]
        private ParticleSystem steam;

        [SerializeField, Foldout("Setup", false)]
        private ParticleSystem waterSplash;

        [SerializeField, Foldout("Setup", false)]
        private ParticleSystem ejectWater;

        [SerializeField, Foldout("Setup", false)]
        private ParticleSystem ejectSteam;

        [SerializeField, Foldout("Setup", false)]
        private DishwasherButton onButton;

        [SerializeField, Foldout("Setup", false)]
        private DishwasherButton offButton;

        [SerializeField]
        private ParticleSystem[] particlesToEnableWhenRunning;

        [SerializeField]
        private Door door;

        [SerializeField]
        private TextMeshPro dishwasherScreen;
        /// <summary>
        /// Starts at 1 and climbs only on off presses made while already off, so from a running
        /// machine the sequence off, off, off reaches 3 and locks it.
        /// </summary>
        [SerializeField, Foldout("Debug", false)]
        private int offClickCount = 1;

        [SerializeField, Foldout("Debug", false)]
        private bool isOn;

        [SerializeField, Foldout("Debug", false)]
        private State state;

        [SerializeField, Foldout("Debug", false)]
        private float runTimer;

        private string dishwasherRumbleStart = "Dishwasher_Rumble";
        private string dishwasherRumbleEnd = " Dishwasher_Rumble_Stop";
        private string dishwasherRunning = "Dishwasher_Running";
        private string dishwasherRunningStop = "Dishwasher_Running_Stop";

        private string dishwasherBurstOpen = "Dishwasher_BurstOpen";
        private string playRandomWaterExplosion = "Play_RandomWaterExplosion";
        private string dishwasherCountdown = "Dishwasher_Countdown";

        private string waterStart = "Water_Gush_Start";
        private string waterEnd = "Water_Gush_End";

        /// <summary>
        /// Times in seconds measured by runTimer from entry into Running: the first startTime is a
        /// countdown, and the wash finishes at washTime.
        /// </summary>
        private float startTime = 3;
        private float washTime = 25;
        private float ejectLength = 2f;
        private bool ejected;
        private string MID_CYCLE = "Mid Cycle";
        private string DOOR = "Door";
        private string WASHER_OFF = "Washer Off";
        private string ERROR = "Error";
        private string COMPLETE = "Complete";
        private string LOCKED = "LOCKED";
        private string PAUSED = "Paused";
        private float ejectTimer;

        [SerializeField]
        private EjectionSettings ejectionSettings;

        [SerializeField]
        private string lockedPointMessage = "Locked Dishwasher";

        [SerializeField]
        private int lockedPointsToAward = 100;
        [SerializeField, Foldout("Debug", false)]
        private List<Character> toEject = new List<Character>();
        private List<Item> itemsToLaunch = new List<Item>();
        public State WasherState
        {
            get
            {
                return state;
            }
        }
        /// <summary>
        /// Last countdown digit shown. It is reset to 3 because the first digit of a countdown is
        /// 3, which keeps that first digit silent and sounds the countdown only on 2 and 1.
        /// </summary>
        private int lastCount = 3;
        [System.Serializable]
        public class EjectionSettings
        {
            public Transform ejectDirection;
            public float ejectForce = 75;
        }

        [System.Serializable]
        public class DishwasherSettings
        {
            public float tiltValue;
            public float frequency;
            public int steamEmissionRate;
        }
        private bool awardedLockedPoints;

        public enum State
        {
            Off,
            Running,
            DoorAjar,
            Complete,
            Ejecting,
            LOCKED
        }
        /// <summary>
        /// Called by both buttons and by the network stream. Pressing on while Complete restarts
        /// the wash, because Update never leaves Complete for Running by itself.
        /// </summary>
        public void TogglePower(bool state)
        {
            if (!isOn && !state)
            {
                offClickCount++;
            }
            else
            {
                offClickCount = 1;
            }

            if (offClickCount >= 3)
            {
                AwardLockedPoints();
                SetWasherState(State.LOCKED);
            }
            isOn = state;
            onButton.UpdateMaterial(state);
            offButton.UpdateMaterial(state);
            if(state && this.state == State.Complete)
            {
                SetWasherState(State.Running);
            }
        }

        /// <summary>
        /// Fires at most once per instance, and only when the last character to use the off button
        /// is a Daddy.
        /// </summary>
        private void AwardLockedPoints()
        {
            if(!awardedLockedPoints && offButton.LastInteracted && offButton.LastInteracted.characterType == CharacterType.Daddy)
            {
                awardedLockedPoints = true;
                GameMode.ScorePointPartyPoints(offButton.LastInteracted, lockedPointsToAward, lockedPointMessage);
            }
        }

        /// <summary>
        /// Update calls this every frame, so the same-state return keeps the entry effects below
        /// from repeating.
        /// </summary>
        private void SetWasherState(State state)
        {
            if(this.state == state)
            {
                return;
            }
            ExitCurrentState();
            this.state = state;
            if(state == State.DoorAjar)
            {
                // Opening the door after a full wash (runTimer past washTime) also cuts the power.
                if(runTimer > washTime)
                {
                    TogglePower(false);
                }
            }
            else if(state == State.Running)
            {
                // A fresh run restarts the timer and forgets earlier occupants. The rumble starts
                // only if someone is already in the zone.
                runTimer = 0;
                toEject.Clear();
                if(dishwasherZone.HasCharacter())
                {
                    onButton.PlaySound(dishwasherRumbleStart, false);
                }
                for(int i = 0; i < particlesToEnableWhenRunning.Length; i++)
                {
                    particlesToEnableWhenRunning[i].Play();
                }

                SoundManager.PlaySound(waterStart, gameObject);
            }
            else if(state == State.Off)
            {
                // Guarded by isOn so that TogglePower resets the off count here instead of
                // counting a press.
                if(isOn)
                {
                    TogglePower(false);
                }
                runTimer = 0;
                ejectWater.Stop();
                onButton.PlaySound(dishwasherRumbleEnd, false);
                onButton.PlaySound(dishwasherRunningStop, false);
                ejectSteam.Stop();
            }
            else if(state == State.Ejecting)
            {
                door.ForceOpen();
                ejected = false;
                ejectTimer = 0;
                // Adds occupants who are not already listed, so that entries CompleteWash added
                // just before are not duplicated.
                for (int i = 0; i < dishwasherZone.InTheZone.Count; i++)
                {
                    if (!toEject.Contains(dishwasherZone.InTheZone[i]))
                    {
                        toEject.Add(dishwasherZone.InTheZone[i]);
                    }
                }
            }
            else if (state == State.LOCKED)
            {
                SetDishwasherText(LOCKED);
            }
            // This runs on every transition: only LOCKED locks the door and stops babies from
            // using either button, and every other state unlocks.
            if(state == State.LOCKED)
            {
                door.SetLockState(Door.LockState.Locked);
                onButton.BabyUseable = offButton.BabyUseable = false;
            }
            else
            {
                door.SetLockState(Door.LockState.None);
                onButton.BabyUseable = offButton.BabyUseable = true;
            }
        }

        /// <summary>
        /// Only Running has exit work, which stops the particles and water that its entry started.
        /// </summary>
        private void ExitCurrentState()
        {
            if(state == State.Running)
            {
                for (int i = 0; i < particlesToEnableWhenRunning.Length; i++)
                {
                    particlesToEnableWhenRunning[i].Stop();
                }
                SoundManager.PlaySound(waterEnd, gameObject);
            }
        }

        private void Update()
        {
            bool closed = door.GetDoorState() == Door.DoorState.Closed;

            // While LOCKED with the power off, no transition is taken, so the machine stays locked
            // until someone powers it on.
            if (state != State.LOCKED || isOn)
            {
                // Checked first so that the door it forced open does not send it into DoorAjar.
                // Ejecting ends when the door closes, the power goes off or ejectLength passes. A
                // second Off call in the same frame does nothing.
                if (state == State.Ejecting)
                {
                    if (closed || !isOn)
                    {
                        SetWasherState(State.Off);
                    }

                    if (ejectTimer >= ejectLength)
                    {
                        SetWasherState(State.Off);
                    }
                }
                else if (isOn && closed && state != State.Complete)
                {
                    SetWasherState(State.Running);
                }
                else if (!isOn && closed)
                {
                    SetWasherState(State.Off);
                }
                else if ((!closed && !isOn) || (!closed && isOn && (runTimer < startTime || state == State.Complete)))
                {
                    SetWasherState(State.DoorAjar);
                }
                else if (!closed && isOn)
                {
                    SetWasherState(State.Ejecting);
                }
            }

            knockBackZone.gameObject.SetActive(state == State.Ejecting);
            // The detection zone is live only during the wash proper, after the countdown.
            dishwasherZone.gameObject.SetActive(state == State.Running && runTimer > startTime);

            // LOCKED has no per-frame routine, since its text was set on entry.
            if (state == State.LOCKED)
            {
                dishwasherScreen.color = errorColor;
            }
            else if (state == State.Off)
            {
                UpdateDishwasherOff();
                dishwasherScreen.color = normalColor;
            }
            else if (state == State.DoorAjar)
            {
                UpdateDoorAjar();
                dishwasherScreen.color = errorColor;
            }
            else if (state == State.Running)
            {
                UpdateDishwasherRunning();
                dishwasherScreen.color = normalColor;
            }
            else if (state == State.Complete)
            {
                UpdateCompleted();
                dishwasherScreen.color = completeColor;
            }
            else if (state == State.Ejecting)
            {
                UpdateEjecting();
                dishwasherScreen.color = errorColor;
            }
        }

        /// <summary>
        /// At the end of the wash, any occupants are listed fresh and ejected. An empty machine
        /// goes to Complete and its steam stops.
        /// </summary>
        private void CompleteWash()
        {
            if (dishwasherZone.HasCharacter())
            {
                toEject.Clear();
                for (int i = 0; i < dishwasherZone.InTheZone.Count; i++)
                {
                    toEject.Add(dishwasherZone.InTheZone[i]);
                }
                SetWasherState(State.Ejecting);
            }
            else
            {
                SetWasherState(State.Complete);

                if (steam.isPlaying)
                {
                    steam.Stop();
                }
            }
        }

        private void UpdateEjecting()
        {
            // The eject water not playing marks the start of an ejection, so the burst sounds and
            // effects are triggered from here.
            if (!ejectWater.isPlaying)
            {
                onButton.PlaySound(dishwasherBurstOpen, false);
                ejectWater.Play();
                Debug.Log("AYYYY");
                onButton.PlaySound(playRandomWaterExplosion, false);
                onButton.PlaySound(dishwasherRunningStop, false); 
                onButton.PlaySound(dishwasherRumbleEnd, false);
                ejectSteam.Play();
            }

            ejectTimer += Time.deltaTime;

            // Launches once per ejection, guarded by the ejected flag, and only after the door
            // reports fully Open and 0.1 s have passed.
            if (door.GetDoorState() == Door.DoorState.Open && !ejected && ejectTimer > 0.1f)
            {
                ejected = true;
                for (int i = 0; i < toEject.Count; i++)
                {
                    Debug.LogError("EJECTING CHILD NOW");
                    // Dead characters are moved through their ragdoll root and live ones through
                    // their transform. Both then get the same ragdoll force along the eject
                    // direction.
                    if (toEject[i].dead)
                    {
                        toEject[i].bodyParts.ragdollRoot.position = ejectionSettings.ejectDirection.position;
                        toEject[i].ragdoll.PlayWithForce(3, ejectionSettings.ejectDirection.forward * 6, true, false);
                    }
                    else
                    {
                        toEject[i].transform.position = ejectionSettings.ejectDirection.position;
                        toEject[i].ragdoll.PlayWithForce(3, ejectionSettings.ejectDirection.forward * 6, true, false);
                    }
                }
                EjectItems();
            }
        }

        private void EjectItems()
        {
            itemsToLaunch.Clear();
            // Boxes the zone using its local scale as the full size, hence the half extents. The
            // mask is the item layer's bit, for example layer 8 gives 256.
            foreach (var item in Physics.OverlapBox(dishwasherZone.transform.position, dishwasherZone.transform.localScale * 0.5f, dishwasherZone.transform.rotation, 1 << Item.ITEMLAYER))
            {
                // Items with several colliders resolve to one Item script, and the Contains check
                // launches each item only once.
                var itemScript = item.GetComponentInParent<Item>();

                if (itemScript != null && !itemsToLaunch.Contains(itemScript))
                {
                    itemsToLaunch.Add(itemScript);
                }
            }
            for (int i = 0; i < itemsToLaunch.Count; i++)
            {
                itemsToLaunch[i].transform.position = ejectionSettings.ejectDirection.position;
                itemsToLaunch[i].GetRigidbody().AddForce(ejectionSettings.ejectDirection.forward * 6, ForceMode.Impulse);
            }
        }
        private void UpdateCompleted()
        {
            // The timer keeps running after the wash, so with the defaults the power switches
            // itself off at 25 + 5 = 30 s.
            runTimer += Time.deltaTime;
            if(runTimer >= washTime + 5)
            {
                TogglePower(false);
            }
            Debug.Log("AYYYY2");

            onButton.PlaySound(dishwasherRunningStop, false);
            onButton.PlaySound(dishwasherRumbleEnd, false);
            SetDishwasherText(COMPLETE);
            activeJiggle.JiggleTiltValue = 0;
        }

        private void UpdateDishwasherRunning()
        {
            runTimer += Time.deltaTime;

            if (runTimer < startTime)
            {
                // Shows whole seconds left, rounded up. With startTime 3 it shows 3 for runTimer
                // below 1, 2 below 2 and 1 below 3.
                int timer = ((int)(startTime - runTimer) + 1);
                if(lastCount != timer)
                {
                    SoundManager.PlaySound(dishwasherCountdown, gameObject);
                    lastCount = timer;
                }
                SetDishwasherText(timer.ToString());
            }
            else
            {
                // When the wash time is reached, the return skips the steam and jiggle section
                // below, since CompleteWash has just changed state.
                if (runTimer >= washTime)
                {
                    CompleteWash();
                    lastCount = 3;
                    return;
                }
                else if (!dishwasherZone.HasCharacter())
                {
                    SetDishwasherText(MID_CYCLE);
                    lastCount = 3;
                }
                else
                {
                    // Rumble intensity grows with run time. For example, at 10 s it is set to
                    // 1000.
                    SoundManager.SetRTPC(dishwasherRumbleStart, runTimer * 100);
                    SetDishwasherText(ERROR);
                    lastCount = 3;
                }
            }

            if (runTimer >= startTime)
            {
                if (dishwasherZone.HasCharacter())
                {
                    // A dead occupant ends the wash early and starts ejection straight away.
                    for (int i = 0; i < dishwasherZone.InTheZone.Count; i++)
                    {
                        if (dishwasherZone.InTheZone[i].dead)
                        {
                            SetWasherState(State.Ejecting);
                            for (int j = 0; j < dishwasherZone.InTheZone.Count; j++)
                            {
                                toEject.Add(dishwasherZone.InTheZone[j]);
                            }
                            return;
                        }
                    }
                    // Steam rate and jiggle come from the occupied settings or from the empty
                    // settings, depending on whether someone is inside.
                    PlaySteam(babyInsideMe.steamEmissionRate);
                    Debug.Log("AYYYY3");

                    activeJiggle.JiggleTiltValue = babyInsideMe.tiltValue;
                    activeJiggle.JiggleFrequency = babyInsideMe.frequency;
                }
                else
                {
                    Debug.Log("AYYYY4");

                    PlaySteam(runningEmpty.steamEmissionRate);
                    SoundManager.PlaySound(dishwasherRunning, gameObject);
                    activeJiggle.JiggleTiltValue = runningEmpty.tiltValue;
                    activeJiggle.JiggleFrequency = runningEmpty.frequency;
                }
            }
        }

        private void UpdateDishwasherOff()
        {
            SetDishwasherText(WASHER_OFF);
            activeJiggle.JiggleTiltValue = 0;
            if (steam.isPlaying)
            {
                steam.Stop();
            }
        }

        private void UpdateDoorAjar()
        {
            // While the door swings open, steam already playing drops to a fixed rate of 50. Once
            // the door stops opening, the steam is cut.
            if(door.GetDoorState() == Door.DoorState.Opening)
            {
                if(steam.isPlaying)
                {
                    PlaySteam(50);
                }            
            }
            else
            {
                steam.Stop();
            }
            // Shows the paused text while the power is still on, and the door text once it is off.
            if (isOn)
            {
                SetDishwasherText(PAUSED);
            }
            else
            {
                SetDishwasherText(DOOR);
            }

            activeJiggle.JiggleTiltValue = 0;
        }
        private void PlaySteam(float emissionRate)
        {
            // Starts the steam only if it has stopped, then sets the rate through the emission
            // module, which writes back to the particle system.
            if (!steam.isPlaying)
            {
                steam.Play();
            }
            var emission = steam.emission;
            emission.rateOverTime = emissionRate;
        }

        private void SetDishwasherText(string message)
        {
            // The state routines call this every frame, so an unchanged message returns early and
            // the mesh is left untouched.
            if(message.Equals(dishwasherScreen.text))
            {
                return;
            }
            dishwasherScreen.enabled = false;
            dishwasherScreen.text = message;
            dishwasherScreen.enabled = true;
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Only the power flag is sent. Each peer derives its state from that flag and its own
            // door.
            if (stream.IsWriting)
            {
                stream.SendNext(isOn);
            }
            else if (stream.IsReading)
            {
                bool incomingState = (bool)stream.ReceiveNext();
                // Applied only when the flag changes, so repeated off presses are not counted on
                // receivers and cannot lock the machine there.
                if (isOn != incomingState)
                {
                    TogglePower(incomingState);
                }
            }
        }
    }
}
