/*
 * Networked washing machine run as a state machine. PowerOn and PowerOff set On or Off; Update
 * then reacts to the door and contents: a closed door starts a 3-second countdown, Running spins
 * the drum, raises water and enables the damage zone, and a dead occupant or opened door switches
 * to Ejecting, which forces the door open and throws the cached occupants out. SetState is the
 * single place states change and updates sounds, buttons, jiggles, HUD text and effects. The state
 * travels on the Photon stream.
 */
using FIMSpace.Jiggling;
using Homebrew;
using Photon.Pun;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace WELVEREN {
    public class Washer : WELVERENObject {
        public enum WasherState { Off, On, CountingDown, Running, Door, Ejecting }

        [SerializeField, FoldoutAttribute("Spin settings", false)] protected float spinSpeed = 360f;
        [SerializeField] private string washerRunningSound = "Washer_Running";
        [SerializeField] private string washerStop = "Washer_Stop_Running";
        [SerializeField] private string washerCountdown = "Washer_Countdown";
        [SerializeField] private string washerCountdownStop = "Washer_Countdown_Stop";
        [SerializeField] private string waterSpray = "Washer_Spray_Water_Start ";
        [SerializeField] private string waterSprayStop = "Washer_Spray_Water_Stop";
        [SerializeField] private string ejectBaby = "Washer_Shoot_Baby";

        [SerializeField, FoldoutAttribute("Point Party", false)] private int eject_points = 1;         [SerializeField, FoldoutAttribute("Point Party", false)] private string eject_message = "Ejected From Washer";
        [SerializeField, FoldoutAttribute("Point Party", false)] private int death_eject_points = 250; [SerializeField, FoldoutAttribute("Point Party", false)] private string death_eject_message = "Clean Baby";
        [SerializeField, FoldoutAttribute("Point Party", false)] private int power_on_points = 5;      [SerializeField, FoldoutAttribute("Point Party", false)] private string power_on_message = "Clean Baby";
        [SerializeField, FoldoutAttribute("Point Party", false)] private int power_off_points = 5;     [SerializeField, FoldoutAttribute("Point Party", false)] private string power_off_message = "Clean Baby";

        [SerializeField] private TextMeshPro hudText;
        [SerializeField] private FJiggling_Active jiggle;
        [SerializeField] private FJiggling_Active ejectingJiggle;
        [SerializeField] private InteractableButton onButton;
        [SerializeField] private InteractableButton offButton;
        [SerializeField] private Door door;
        [SerializeField] protected EffectZone damageZone;

        [SerializeField, FoldoutAttribute("Spin settings", false)] private Transform toSpin;
        [SerializeField] private ParticleSystem ejectingFX;
        [SerializeField] private GameObject knockBackZone;

        [SerializeField, FoldoutAttribute("Washer (Optional Setup)", false)] private Transform water;
        [SerializeField, FoldoutAttribute("Washer (Optional Setup)", false)] private Transform waterStart;
        [SerializeField, FoldoutAttribute("Washer (Optional Setup)", false)] private Transform waterEnd;
        [SerializeField, FoldoutAttribute("Washer (Optional Setup)", false)] private float waterSpeed = .5f;
        /// <summary>
        /// Records that the spray start sound has played, so start and stop sounds play once per
        /// change.
        /// </summary>
        private bool spraying = false;
        /// <summary>
        /// Lerp position of the water between waterStart at 0 and waterEnd at 1.
        /// </summary>
        private float waterTimer = 0;

        [SerializeField, FoldoutAttribute("Ejection Properties", false)] private Transform ejectionDirection;
        [SerializeField, FoldoutAttribute("Ejection Properties", false)] private float ejectionForce = 10;

        private WasherState state;
        public WasherState State => state;

        /// <summary>
        /// Shared timer: 3 seconds of countdown before Running and 3 seconds of ejection before
        /// Off; SetState resets it to 3 on every change.
        /// </summary>
        private float countDown = 3f;
        protected float realSpinSpeed = 0;

        /// <summary>
        /// Characters captured when Ejecting begins, so ejection acts on those inside at that
        /// moment even if the zone changes during the delay.
        /// </summary>
        List<Character> toEject= new List<Character>();

        protected override void WriteStream(PhotonStream stream) {
            base.WriteStream(stream);

            stream.SendNext(state);
        }

        protected override void ReadStream(PhotonStream stream) {
            base.ReadStream(stream);

            // Only a changed value goes through SetState, so remote copies don't replay sounds or
            // reset the timer on every packet.
            WasherState currentState = (WasherState)stream.ReceiveNext();
            if(currentState != state) {
                SetState(currentState);
            }
        }

        protected override void Awake() {
            base.Awake();

            // The damage zone starts inactive; SetState enables it only while Running.
            damageZone.gameObject.SetActive(false);
        }

        protected virtual void Update() {
            if(state == WasherState.Running) {
                // At waterSpeed 0.5 the water takes 2 seconds to reach the end; after Running it
                // drains at the same rate until the timer drops below zero, where Lerp clamps it
                // at the start.
                if(water && waterTimer < 1) {
                    waterTimer += Time.deltaTime * waterSpeed;
                    water.transform.position = Vector3.Lerp(waterStart.position, waterEnd.position, waterTimer);
                }
            } else if(waterTimer >= 0 && water) {
                waterTimer -= Time.deltaTime * waterSpeed;
                water.transform.position = Vector3.Lerp(waterStart.position, waterEnd.position, waterTimer);
            }

            // Order matters: a closed door in On or Door starts the countdown before any open-door
            // check, and Running checks for a dead occupant before the door.
            if((state == WasherState.On || state == WasherState.Door) && door.GetDoorState() == Door.DoorState.Closed) {
                SetState(WasherState.CountingDown);
            } else if(state == WasherState.Running && DeadInside()) {
                SetState(WasherState.Ejecting);
            } else if(state == WasherState.Running && door.GetDoorState() != Door.DoorState.Closed) {
                SetState(WasherState.Ejecting);
            } else if((state == WasherState.On || state == WasherState.CountingDown) && door.GetDoorState() != Door.DoorState.Closed) {
                SetState(WasherState.Door);
            } else if(state == WasherState.CountingDown) {
                countDown -= Time.deltaTime;
                // Shows the next whole second: countDown 2.4 shows 3 and 0.2 shows 1.
                hudText.text = ((int)countDown + 1).ToString();

                if(countDown <= 0) {
                    SetState(WasherState.Running);
                }
            } else if(state == WasherState.Ejecting) {
                countDown -= Time.deltaTime;

                // Fires once countDown drops below 2.85, about 0.15 seconds in; EjectAll empties
                // the list, so later frames eject nothing.
                if(countDown < 2.85f) {
                    EjectAll();
                }

                if(countDown <= 0) {
                    SetState(WasherState.Off);
                }
            }

            Spin();
        }

        protected virtual void Spin() {
            if(toSpin == null) {
                return;
            }

            if(state == WasherState.Running) {
                // Lerp by deltaTime eases toward spinSpeed: at 60 fps each frame closes about 1/60
                // of the gap, so the drum speeds up gradually.
                realSpinSpeed = Mathf.Lerp(realSpinSpeed, spinSpeed, Time.deltaTime);
                toSpin.transform.Rotate(Vector3.up, realSpinSpeed * Time.deltaTime, Space.Self);
            } else {
                // Below 1 degree per second rotation stops, leaving realSpinSpeed where it was.
                if(realSpinSpeed >= 1f) {
                    realSpinSpeed = Mathf.Lerp(realSpinSpeed, 0, Time.deltaTime);
                    toSpin.transform.Rotate(Vector3.up, realSpinSpeed * Time.deltaTime, Space.Self);
                }
            }
        }

        protected virtual bool DeadInside() {
            // Only InTheZone is checked here, unlike CacheEjects, which also adds characters from
            // vehicles in the zone.
            for(int i = 0; i < damageZone.InTheZone.Count; i++) {
                if(damageZone.InTheZone[i].dead) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only Running and CountingDown have sounds: leaving one plays its stop sound, entering
        /// one plays its start sound.
        /// </summary>
        protected virtual void PlaySounds(WasherState prevState, WasherState currentState) {
            if(prevState == WasherState.Running) {
                PlaySound(washerStop);
            } else if(prevState == WasherState.CountingDown) {
                PlaySound(washerCountdownStop);
            }

            if(currentState == WasherState.Running) {
                PlaySound(washerRunningSound);
            } else if(currentState == WasherState.CountingDown) {
                PlaySound(washerCountdown);
            }
        }

        protected void SetState(WasherState state) {
            // Sounds are chosen before the field is overwritten, since PlaySounds needs the
            // previous state.
            PlaySounds(this.state, state);
            this.state = state;

            if(state == WasherState.Ejecting) {
                door.ForceOpen();
                CacheEjects();
                hudText.text = "ERROR";
            }

            damageZone.gameObject.SetActive(state == WasherState.Running);
            onButton.UpdateMaterial(state == WasherState.On || state == WasherState.Running || state == WasherState.CountingDown);
            offButton.UpdateMaterial(state == WasherState.Off || state == WasherState.Door);
            jiggle.enabled = state == WasherState.Running;
            ejectingJiggle.enabled = state == WasherState.Ejecting;

            // On and CountingDown keep their current HUD text; every other state shows its enum
            // name, such as Running.
            if(!(state == WasherState.On || state == WasherState.CountingDown)) {
                hudText.text = state.ToString();
            }

            if(state == WasherState.Ejecting) {
                ejectingFX.Play();
                if(!spraying) {
                    PlaySound(waterSpray);
                    spraying = true;
                }
            } else {
                ejectingFX.Stop();
                if(spraying) {
                    PlaySound(waterSprayStop);
                    spraying = false;
                }
            }
            countDown = 3f;
            if(knockBackZone != null)
                knockBackZone?.gameObject.SetActive(state == WasherState.Ejecting);
        }

        private void CacheEjects() {
            toEject.Clear();

            for(int i = 0; i < damageZone.InTheZone.Count; i++) {
                toEject.Add(damageZone.InTheZone[i]);
            }
            for(int i = 0; i < damageZone.VehiclesInTheZone.Count; i++) {
                if(damageZone.VehiclesInTheZone[i].GetCharacter() != null) {
                    toEject.Add(damageZone.VehiclesInTheZone[i].GetCharacter());
                }
            }
        }

        private void EjectAll() {
            for(int i = 0; i < toEject.Count; i++) {
                // The ragdoll root of every cached character moves to the ejection point; living
                // ones also have their transform moved there.
                toEject[i].bodyParts.ragdollRoot.position = ejectionDirection.position;

                // Dead occupants score points for themselves; for living ones the points go to the
                // door's last interactor.
                if(toEject[i].dead) {
                    GameMode.ScorePointPartyPoints(toEject[i], death_eject_points, death_eject_message);
                    PlaySound(ejectBaby);
                } else {
                    GameMode.ScorePointPartyPoints(door.LastInteracted, eject_points, eject_message);
                    PlaySound(ejectBaby);

                    toEject[i].transform.position = ejectionDirection.position;
                }
                // Every ejected character is ragdolled with force along the ejection point's
                // forward axis, scaled by ejectionForce.
                toEject[i].ragdoll.PlayWithForce(5f, ejectionDirection.forward * ejectionForce, true, false);

            }

            toEject.Clear();
        }

        public void PowerOn(Character powerer) {
            // Only the caller owning the powering character calls RequestPhotonView.
            if(powerer.phoView.IsMine) {
                RequestPhotonView();
            }

            // Points are given only for a start from Off with the door closed; the state becomes
            // On regardless.
            if(state == WasherState.Off && door.GetDoorState() == Door.DoorState.Closed) {
                GameMode.ScorePointPartyPoints(powerer, power_on_points, power_on_message);
            }
            SetState(WasherState.On);
        }
        public void PowerOff(Character powerOffer) {
            if(powerOffer.phoView.IsMine) {
                RequestPhotonView();
            }

            // Points only for stopping an active cycle with the door closed; any state, including
            // Ejecting, goes to Off.
            if(state == WasherState.Running || state == WasherState.CountingDown) {
                if(door.GetDoorState() == Door.DoorState.Closed) {
                    GameMode.ScorePointPartyPoints(powerOffer, power_off_points, power_off_message);
                }
            }
            SetState(WasherState.Off);
        }
    }
}
