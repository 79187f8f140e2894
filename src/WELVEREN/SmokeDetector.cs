/*
 * A smoke detector made of a cap, a plug and a battery, each handled as its own object. At start
 * it records the cap and plug world poses and the battery local pose. It then reattaches the cap
 * and the starting battery silently and caches the renderer materials so the second material's
 * emission can be tinted. Each frame the light is green for a charged battery and black with none.
 * With a dead battery it flashes red and black and chirps periodically. A thrown item hitting it
 * knocks off the cap first and, on a later hit, the battery. It is detectable only once the cap is
 * off. Interacting while holding a cap, or a battery when the slot is empty, attaches that part;
 * otherwise the character shrugs.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SmokeDetector : Interactable
    {
        public enum SmokeDetectorState { Closed, Open, Complete }
        public SmokeDetectorChore smokeChore;
        /// <summary>
        /// Defaults to Closed, but Start's AttachBattery sets it to Complete.
        /// </summary>
        private SmokeDetectorState smokeDetectorState;

        private const string emission = "_EmissionColor";
        private string beepSound = "General_Item_SmokeDetector_Chirp";
        private string removeCapSound = "General_Item_SmokeDetector_RemoveCover";
        private string attachCapSound = "General_Item_SmokeDetector_AttachCover";
        private string removeBatterySound = "General_Item_SmokeDetector_RemoveBattery";
        private string attachBatterySound = "General_Item_SmokeDetector_AttachBattery";
        private string successSound = "General_Item_SmokeDetector_Success";

        public Renderer smokeDetectorRenderer;
        /// <summary>
        /// Filled from renderer.materials. Colour changes are pushed back by reassigning the whole
        /// array.
        /// </summary>
        private Material[] smokeDetectorMaterials;

        public Rigidbody plug;
        public SmokeDetectorCap smokeDetectorCap;
        public SmokeDetectorBattery battery;

        public float beepTime = 30f;
        public float lightFlickerTime = 0.5f;

        private bool lightOn;
        private float lastLightFlickTime;

        private float lastBeepTime;

        /// <summary>
        /// Scaled above 1 so the emission glows brighter.
        /// </summary>
        private Color red = Color.red * 3f;
        private Color black = Color.black;
        private Color targetEmissiveColor;

        private Vector3 plugStartPos, capStartPos, batteryLocalStartPos;
        private Quaternion plugStartRot, capStartRot, batteryLocalStartRot;

        private bool success = false;

        protected override void Start()
        {
            base.Start();
            // Attached at its own current pose, so the cap stays where it was placed.
            smokeDetectorCap.AttachToDetector(this, smokeDetectorCap.transform.position, smokeDetectorCap.transform.rotation);

            capStartPos = smokeDetectorCap.transform.position;
            plugStartPos = plug.transform.position;

            capStartRot = smokeDetectorCap.transform.rotation;
            plugStartRot = plug.transform.rotation;

            batteryLocalStartPos = battery.transform.localPosition;
            batteryLocalStartRot = battery.transform.localRotation;

            smokeDetectorMaterials = smokeDetectorRenderer.materials;
            // The second material is the indicator light, so the renderer needs at least two.
            targetEmissiveColor = smokeDetectorMaterials[1].GetColor(emission);

            // start=true skips the attach sound, the beep and Success, but still sets the state to
            // Complete.
            AttachBattery(battery, true);
        }

        public override void Detected(Character c)
        {
            // Later SetUIInfo calls override earlier ones, so the Closed state shows "Open"
            // whatever is held.
            SetUIInfo("Use");

            if (c.inventory.curItem)
            {
                if (c.inventory.curItem is SmokeDetectorBattery)
                {
                    SetUIInfo("Place Battery in");
                }
                else if (c.inventory.curItem is SmokeDetectorCap)
                {
                    SetUIInfo("Place Cap on");
                }
            }

            if (smokeDetectorState == SmokeDetectorState.Closed)
            {
                SetUIInfo("Open");
            }

            base.Detected(c);
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // While a cap is attached, no character can detect the detector.
            if (smokeDetectorCap != null){
                return false;
            }
            return base.IsDetectableByCharacter(detector);
        }

        void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "SmokeDetector");
        }

        public void Beep()
        {
            // Only marks the battery uncharged. The chirping and flashing follow from Update.
            battery.SetCharged(false);
        }

        public virtual void SetSmokeDetectorState(SmokeDetectorState smokeDetectorState)
        {
            // Only Open has a side effect, dropping the cap. Other states are just stored.
            if (smokeDetectorState == SmokeDetectorState.Open)
            {
                RemoveCap();
            }

            this.smokeDetectorState = smokeDetectorState;
        }

        public SmokeDetectorState GetSmokeDetectorState()
        {
            return smokeDetectorState;
        }

        protected override bool ExitInteractingStateCondition()
        {
            // The interaction never ends through this condition, only through CompleteInteraction
            // in UpdateInteracting.
            return false;
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            // Acts once the right hand is fully stretched out. A battery is accepted only into an
            // empty slot, while a cap is accepted at any time.
            if (GetInteractingCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched)
            {
                if (GetInteractingCharacter().inventory.curItem is SmokeDetectorBattery && battery == null)
                {
                    AttachBattery(GetInteractingCharacter().inventory.curItem as SmokeDetectorBattery);
                }
                else if (GetInteractingCharacter().inventory.curItem is SmokeDetectorCap)
                {
                    AttachCap(GetInteractingCharacter().inventory.curItem as SmokeDetectorCap);
                }
                else
                {
                    Interacting.animController.SetTrigger("Shrug");
                }

                CompleteInteraction();
            }
            else
            {
                // While still reaching with a part it can accept, the detector waits. With
                // anything else the character shrugs and the interaction ends at once.
                if ((GetInteractingCharacter().inventory.curItem is SmokeDetectorBattery && battery == null) || GetInteractingCharacter().inventory.curItem is SmokeDetectorCap)
                {

                }
                else
                {
                    Interacting.animController.SetTrigger("Shrug");

                    CompleteInteraction();

                }
            }
        }

        protected override void Update()
        {
            base.Update();

            if (battery)
            {
                if (!battery.IsCharged())
                {
                    // lastBeepTime starts at 0, so a battery that dies at time 100 chirps at once,
                    // then at most every beepTime (30 s by default).
                    if (Time.time > lastBeepTime + beepTime)
                    {
                        PlaySound(beepSound, false);
                        lastBeepTime = Time.time;
                    }

                    // Toggles every lightFlickerTime, so with 0.5 a full red-black cycle takes one
                    // second.
                    if (Time.time > (lastLightFlickTime + lightFlickerTime))
                    {
                        lightOn = !lightOn;
                        targetEmissiveColor = lightOn ? red : black;

                        smokeDetectorMaterials[1].SetColor(emission, targetEmissiveColor);
                        smokeDetectorRenderer.materials = smokeDetectorMaterials;

                        lastLightFlickTime = Time.time;
                    }
                }
                else
                {
                    // Green is rewritten every frame while the battery is charged.
                    targetEmissiveColor = Color.green * 3f;
                    smokeDetectorMaterials[1].SetColor(emission, targetEmissiveColor);
                    smokeDetectorRenderer.materials = smokeDetectorMaterials;
                }
            }
            else
            {
                targetEmissiveColor = black;
                smokeDetectorMaterials[1].SetColor(emission, targetEmissiveColor);
                smokeDetectorRenderer.materials = smokeDetectorMaterials;
            }
        }

        private void RemoveCap()
        {
            PlaySound(removeCapSound, false);
            // The cap falls off, the plug turns dynamic, and a seated battery becomes touchable
            // and detectable.
            smokeDetectorCap.FallOff();
            smokeDetectorCap = null;
            plug.isKinematic = false;

            if (battery)
            {
                battery.colliders.Activate();
                battery.isDetectable = true;
            }
        }

        public void AttachCap(SmokeDetectorCap newSmokeDetectorCap)
        {
            Debug.Log("Attach Cap!");
            smokeDetectorCap = newSmokeDetectorCap;
            // Drop takes the cap from the holder. It is then snapped to the recorded pose, and the
            // plug is reset and made kinematic.
            smokeDetectorCap.Drop();
            PlaySound(attachCapSound, false);

            smokeDetectorCap.AttachToDetector(this, capStartPos, capStartRot);
            plug.isKinematic = true;
            plug.transform.position = plugStartPos;
            plug.transform.rotation = plugStartRot;

            if (battery)
            {
                // While capped, the battery has its colliders off and cannot be detected.
                battery.colliders.Deactivate();
                battery.isDetectable = false;
            }
        }

        public void Success()
        {
            // The success flag makes the success sound play at most once per detector.
            success = true;
            PlaySound(successSound, false);
        }

        public void RemoveBattery()
        {
            PlaySound(removeBatterySound, false);
            // Only drops the reference, so Update then shows the light black.
            battery = null;
        }

        /// <summary>
        /// Time of the last thrown-item hit that removed a part. It starts at 0.
        /// </summary>
        float triggerTime;

        void AttachBattery(SmokeDetectorBattery newBattery, bool start = false)
        {
            battery = newBattery;
            SetSmokeDetectorState(SmokeDetectorState.Complete);
            if (!start) PlaySound(attachBatterySound, false);

            // A dead battery beeps on attach. A charged one triggers Success only the first time
            // and never during start.
            if (!battery.IsCharged())
            {
                if (!start) PlaySound(beepSound, false);
            }
            else if (!success && !start)
            {
                Success();
            }

            // Poses the battery relative to the plug, its new parent.
            battery.AttachToDetector(this, batteryLocalStartPos, batteryLocalStartRot);
        }

        public override void OnCollisionEnter(Collision other)
        {
            // One-second cooldown: after an accepted hit at 10.2, a hit at 10.9 is ignored and one
            // at 11.3 counts.
            if ((Time.time - triggerTime) > 1f)
            {
                Rigidbody hitRigid = other.collider.attachedRigidbody;
                if (hitRigid != null)
                {
                    Item touchedItem = hitRigid.GetComponent<Item>();
                    if (touchedItem != null)
                    {
                        // Only items currently flying through the air can knock parts off.
                        if (touchedItem.GetItemState() == Item.ItemState.InAir)
                        {
                            Debug.Log("HEREEEEEEEEEEEEE");
                            triggerTime = Time.time;

                            // The cap comes off before the battery, and each return limits a hit
                            // to one part.
                            if (smokeDetectorCap != null)
                            {
                                Debug.LogError("Removing cap");
                                SetSmokeDetectorState(SmokeDetectorState.Open);
                                return;
                            }
                            if (battery != null)
                            {
                                Debug.LogError("Removing battery");
                                battery.FallOut();
                                RemoveBattery();
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
