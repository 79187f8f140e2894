/*
 * Adds fuel, a shredding zone and running effects to a Vehicle. Gasoline drains while the vehicle
 * is being controlled, and the mow zone is switched on when a locally owned character takes
 * control and off when control ends. Chip is a networked RPC that shreds whatever item a
 * PhotonView ID points at, and it treats babies, other characters and plain items differently.
 * VehicleUpdate drives the shred-sound timer, the jiggle, the blade spin and the exhaust particles
 * each frame, and gasoline is synced through the Photon stream after the base vehicle fields.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Homebrew;
using FIMSpace.Jiggling;


namespace WELVEREN
{
    public class Mower : Vehicle, GasPowered
    {
        /// <summary>
        /// Fuel level, where 1 counts as a full tank. Nothing clamps it, so driving can take it
        /// below zero and FillTank can push it above 1.
        /// </summary>
        [SerializeField] [Foldout("Mower Setup")] protected float gasoline = 1f;

        /// <summary>
        /// Gasoline used per second of control; at 0.1 a full tank lasts 10 s.
        /// </summary>
        [Foldout("Mower Properties")] public float gasRate = 0.1f;
        [Foldout("Mower Properties")] [SerializeField] private float launchBabyForce = 2.5f;

        [Foldout("Blade Properties")] public Transform blade;
        [Foldout("Blade Properties")] public float bladeSpinSpeed = 15f;

        [Foldout("Jiggle Properties")] public FJiggling_Active jiggler;
        [Foldout("Jiggle Properties")] public float jiggleMin;
        [Foldout("Jiggle Properties")] public float jiggleMax = 48f;

        [Foldout("Mower Properties")] public ParticleSystem runningEmitter;

        [SerializeField] [Foldout("Mower Setup")] protected MowZone mowZone;

        [Foldout("Mower SFX")] [SerializeField] private string MOWER_START = "LawnMower_Start";
        [Foldout("Mower SFX")] [SerializeField] private string MOWER_STOP = "LawnMower_Stop";
        [Foldout("Mower SFX")] [SerializeField] private string MOWER_NOGAS = "LawnMower_No_Gas";
        [Foldout("Mower SFX")] [SerializeField] private string MOWER_SHRED_START = "LawnMower_Shred_Start";
        [Foldout("Mower SFX")] [SerializeField] private string MOWER_SHRED_STOP = "LawnMower_Shred_Stop";

        public float Gasoline { get { return gasoline; } }



        /// <summary>
        /// Doubles as the engine-running flag: it gates blade spin and exhaust emission, and
        /// StopMowSound only plays the stop cue while it is set.
        /// </summary>
        protected bool mowerRunningSoundIsPlaying;

        private ParticleSystem.MainModule mainModule;
        /// <summary>
        /// Every system is recoloured by PlayShredFX, but only element 0 is played, and Play on a
        /// parent system also starts its child systems.
        /// </summary>
        [Foldout("Mower Setup")]
        [Header("Assumes root system is 0")]
        [SerializeField] private ParticleSystem[] systems;
        [SerializeField] [Foldout("Mower Setup")] private Transform shredPoint;

        /// <summary>
        /// Pending shred activity: each Chip adds 1, and Update_ShredSound caps it at 1 and drains
        /// it per second.
        /// </summary>
        private float shredSoundTime;
        private bool shredSoundIsPlaying;

        [SerializeField] [Foldout("Mower Setup")] private MowerUI mowerUI;
        private MowerUI activeMowerUI;

        private const string RunOverAchIden = "Attemped Vehicular Infantcide";

        private ParticleSystem.EmissionModule emissionModule;


        protected override void Start()
        {
            base.Start();
            mowZone.gameObject.SetActive(false);
        }


        public void PlayMowSound()
        {
            PlaySound(MOWER_START);
            Debug.LogError("MOWER START");
            mowerRunningSoundIsPlaying = true;
        }

        public void StopMowSound()
        {
            if (mowerRunningSoundIsPlaying)
            {
                PlaySound(MOWER_STOP);
                mowerRunningSoundIsPlaying = false;
            }
        }

        public void PlayShredFX(Color shredColor)
        {
            // Recolouring every system before the burst makes all its particles take the shredded
            // item's colour.
            for (int i = 0; i < systems.Length; i++)
            {
                mainModule = systems[i].main;
                mainModule.startColor = shredColor;
            }
            systems[0].Play();
        }

        /// <summary>
        /// Each client that receives the RPC runs this; an unknown view ID or an object without an
        /// Item is ignored.
        /// </summary>
        [PunRPC]
        public void Chip(int toChipId)
        {
            PhotonView toChipView = PhotonView.Find(toChipId);
            if (toChipView == null)
            {
                return;
            }
            Item item = toChipView.GetComponent<Item>();
            if (item == null)
            {
                return;
            }
            // Any chip raises the timer, so Update_ShredSound starts the shred sound on the next
            // frame.
            shredSoundTime++;
            // An item that a character is holding is dropped before it is shredded.
            if (item.myCharacter != null)
            {
                item.Drop();
            }
            if (!(item is Character))
            {
                item.Disable();
            }
            PlayShredFX(item.myColor);

            // When a daddy drives, any chipped character is moved to the shred systems and thrown
            // out as a ragdoll instead of being killed. The achievement only unlocks when the
            // victim is a baby, and only on the client that owns the driver.
            if (lastCharacter.characterType == CharacterType.Daddy && item is Character)
            {
                if ((item as Character).characterType == CharacterType.Baby && lastCharacter && lastCharacter.phoView.IsMine)
                {
                    WELVERENAchievementManager.UnlockAchievement(myCharacter.LinkedPartyMember, RunOverAchIden);
                }
                item.transform.position = systems[0].transform.position;
                (item as Character).bodyParts.ragdollRoot.transform.position = item.transform.position;
                (item as Character).ragdoll.PlayWithForce(3f, this.transform.right * launchBabyForce);
            }
            else if (item is Character)
            {
                (item as Character).ChangeHealth(-1000f, -1);
                // On this path the character takes a lethal 1000 damage, and its hips are scaled
                // to zero below so that the body disappears.
                Debug.Log("Chipped character.");
                (item as Character).animController.AddBoneScaler(HumanBodyBones.Hips, Vector3.zero, 0f);
            }
            else
            {
                // A non-character item shrinks and spins toward shredPoint over 2 s, in a
                // coroutine that runs on the item itself.
                item.StartCoroutine(item.ShrinkAndSpin(2f, this.transform.right, shredPoint));
            }

            // A plug and its appliance go together. Chipping a plug chips its electronic by view
            // ID, while chipping an electronic only animates its plug away, so the recursion stops
            // after one level.
            if (item is PowerPlug)
            {
                Chip((item as PowerPlug).myElectronic.phoView.ViewID);
            }
            else if (item is Electronic)
            {
                PowerPlug plug = (item as Electronic).GetPlug();
                if (plug != null)
                {
                    plug.StartCoroutine(plug.ShrinkAndSpin(2f, this.transform.right, shredPoint));
                }
            }
        }

        protected virtual void Update_Blade()
        {
            if (!blade)
            {
                return;
            }

            if (mowerRunningSoundIsPlaying == true)
            {
                // Turns around local Y at bladeSpinSpeed degrees per second, and only while the
                // engine flag is set.
                blade.localRotation *= Quaternion.Euler(0, bladeSpinSpeed * Time.deltaTime, 0);
            }
        }

        protected virtual void Update_ShredSound()
        {
            // The first frame with a positive timer plays the start cue. After that the timer is
            // capped at 1 and counted down, so three chips in one frame still stop the sound about
            // 1 s later.
            if (shredSoundTime > 0)
            {
                if (!shredSoundIsPlaying)
                {
                    PlaySound(MOWER_SHRED_START);
                    shredSoundIsPlaying = true;
                }
                else
                {
                    if (shredSoundTime > 1)
                    {
                        shredSoundTime = 1;
                    }
                    shredSoundTime -= Time.deltaTime;
                    if (shredSoundTime <= 0)
                    {
                        PlaySound(MOWER_SHRED_STOP);
                        shredSoundIsPlaying = false;
                    }
                }
            }
        }

        protected virtual void Update_Jiggler()
        {
            if (!jiggler)
            {
                return;
            }

            // Frequency rises by 30 per second while fuelled and controlled and falls by 30
            // otherwise, clamped to [jiggleMin, jiggleMax]; going from 0 to the default 48 takes
            // 1.6 s.
            jiggler.JiggleFrequency += Time.deltaTime * (gasoline > 0 && GetVehicleState() == VehicleState.Controlled ? 1 : -1) * 30;
            jiggler.JiggleFrequency = Mathf.Clamp(jiggler.JiggleFrequency, jiggleMin, jiggleMax);
        }

        protected virtual void Update_RunningParticles()
        {
            // EmissionModule is a struct view onto the particle system, so setting enabled on this
            // copy still changes the system.
            emissionModule = runningEmitter.emission;
            emissionModule.enabled = mowerRunningSoundIsPlaying;
        }

        protected override void VehicleUpdate(bool isMine)
        {
            base.VehicleUpdate(isMine);

            Update_ShredSound();
            Update_Jiggler();
            Update_Blade();
            Update_RunningParticles();
        }

        protected override void EnterControllingState()
        {
            Debug.Log("Here: " + myCharacter.characterType.ToString());
            // An empty tank does not stop the character from taking control; it only plays the
            // no-gas cue.
            if (gasoline <= 0f)
            {
                PlaySound(MOWER_NOGAS);
            }

            base.EnterControllingState();

            // The UI and the mow zone are set up only on the driver's own client, and the UI is
            // created once and reused on later entries.
            if (myCharacter.phoView.IsMine)
            {
                if (activeMowerUI == null)
                {
                    activeMowerUI = Instantiate(mowerUI);
                    activeMowerUI.SetMower(this);
                }
                mowZone.gameObject.SetActive(true);
                myCharacter.PlayerHUD.ChildVehicleUI(activeMowerUI.transform);
            }
        }

        protected override void UpdateControllingState()
        {
            base.UpdateControllingState();
            // Fuel drains every frame of control, and the zone switches off once gasoline goes
            // negative.
            gasoline -= Time.deltaTime * gasRate;
            mowZone.gameObject.SetActive(gasoline >= 0f);
        }


        protected override void ExitControllingState()
        {
            base.ExitControllingState();
            mowZone.gameObject.SetActive(false);
            // The UI is hidden and unparented rather than destroyed, so the next
            // EnterControllingState can attach it again.
            activeMowerUI?.gameObject.SetActive(false);
            activeMowerUI?.transform.SetParent(null);
        }



        /// <summary>
        /// Nothing caps the tank, so filling can push gasoline past 1; IsFull counts anything at or
        /// above 1 as full.
        /// </summary>
        public void FillTank(float amount)
        {
            gasoline += amount;
        }

        public bool IsFull()
        {
            return gasoline >= 1f;
        }

        public float FillAmount()
        {
            return gasoline;
        }

        /// <summary>
        /// Gasoline is written after the base fields, and ReadStream must read it in the same
        /// order.
        /// </summary>
        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            stream.SendNext(gasoline);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            gasoline = (float)stream.ReceiveNext();
        }



    }
}
