/*
 * An iron item that, while in use, steers the character's right hand toward the surface under the
 * aim raycast and spawns pooled fire there once per cooldown while powered. Power is set through
 * SetPower, and Explode, which is also a Photon RPC, spawns an explosion and latches the iron off.
 * The three BeingUsed overrides share currentTargetPos, currentTargetRot, fireTimer and
 * soundIsPlaying. ItemUpdate separately fades the metal's emission in and out.
 */
using System;
using Homebrew;
using Photon.Pun;
using UnityEngine;
using WELVEREN;
using Random = UnityEngine.Random;

namespace WELVEREN

{
    public class Iron : Item, Electronic
    {
        [SerializeField]
        [Foldout("Iron Setup")]
        private MeshRenderer ironLight;
        [SerializeField]
        [Foldout("Iron Setup")]
        private MeshRenderer ironMetal;
        [SerializeField]
        [Foldout("Iron Setup")]
        private Material redOff;
        [SerializeField]
        [Foldout("Iron Setup")]
        private Material redOn;
        [SerializeField]
        [Foldout("Iron Setup")]
        private Material greenOn;
        [SerializeField][Foldout("Iron Setup")] private float fireCooldownTime = 1f;
        private string emission = "_EmissionColor";
        
        private string onSound = "Iron_Start";
        private string offSound = "Iron_Stop";
        
        [Foldout("Iron Properties")]
        public Vector3 rotationOffset;
        
        [SerializeField]
        [Foldout("Iron Properties")]
        private Color metalEmissionColorOn;
        [Foldout("Iron Properties")]
        [SerializeField] private Color metalEmissionColorOff;
        [SerializeField]
        [Foldout("Electronic")]
        private PowerPlug myPlug;
        [Foldout("Electronic")][SerializeField] private Explosion toSpawn;
        [SerializeField]
        [Foldout("Electronic")]
        private bool poweredOn;
        [SerializeField]
        [Foldout("Electronic")]
        private bool exploded;
        [Foldout("Electronic Properties")]
        public Transform cable;

        private float fireTimer;
        private float colorTimer;

        private bool soundIsPlaying;
        [SerializeField]
        private Transform rightHandSetter;
        private Vector3 currentTargetPos;
        private Quaternion currentTargetRot;
        protected override void Start()
        {
            base.Start();
            // After base setup, the cable is reparented under the shared VisualJoints transform.
            cable.parent = HierarchyManager.VisualJoints;
        }

        public bool IsPoweredOn()
        {
            return poweredOn;
        }

        public void SetPower(bool power)
        {
            // The exploded flag overrides any request, so an exploded iron can never be powered on
            // again.
            if (exploded)
            {
                power = false;
            }
            poweredOn = power;
            ironLight.material = power ? redOn : redOff;
        }

        public bool IsExploded()
        {
            return exploded;
        }
        
        [PunRPC]
        public void Explode()
        {
            Instantiate(toSpawn,transform.position,transform.rotation);
            exploded = true;
            // Because exploded is set first, this call forces power off and shows redOff.
            SetPower(false);
        }

        public PowerPlug GetPlug()
        {
            return myPlug;
        }
        
        protected override void EnterBeingUsedState()
        {
            // The hand target starts at the current raycast point, so the first lerps do not sweep
            // in from a position left over from an earlier use.
            currentTargetPos = myCharacter.detection.GetRaycastPos(-1);
            currentTargetRot = Quaternion.identity;
            rightHandTarget = myCharacter.iKController.commonHandTargets.customTarget;
            ironLight.material = greenOn;
            // Resetting the timer means the first fire appears a full fireCooldownTime after use
            // begins, not at once.
            fireTimer = 0;
        }

        protected override void UpdateBeingUsedState()
        {
            RaycastHit info = myCharacter.detection.RaycastHit;
            // Trigger colliders count as no hit, so only solid surfaces make the iron align to a
            // normal.
            if (info.collider && !info.collider.isTrigger)
            {
                // The target sits 0.1 units out along the surface normal, off the surface. A
                // factor of deltaTime*20 at 60 fps closes about a third of the remaining gap each
                // frame.
                currentTargetPos = Vector3.Lerp(currentTargetPos,
                    myCharacter.detection.GetRaycastPos(-1)+info.normal*0.1f, Time.deltaTime * 20);
                var targetRotation = Quaternion.LookRotation(info.normal);
                targetRotation *= Quaternion.Euler(rotationOffset);
                currentTargetRot=Quaternion.Lerp(currentTargetRot,targetRotation,Time.deltaTime*10);
                myCharacter.iKController.commonHandTargets.SetCustomHandTarget(currentTargetPos,
                    currentTargetRot);
            }
            else
            {
                // With no solid hit, the iron is turned to face opposite the camera's forward
                // vector and follows the raycast point at half the surface-tracking speed.
                Quaternion targetRotation = Quaternion.LookRotation(-myCharacter.cameras.forwardVector)* Quaternion.Euler(rotationOffset);
                currentTargetRot = Quaternion.Lerp(currentTargetRot,targetRotation, Time.deltaTime * 10);
                currentTargetPos = Vector3.Lerp(currentTargetPos,
                    myCharacter.detection.GetRaycastPos(-1), Time.deltaTime * 10);
                myCharacter.iKController.commonHandTargets.SetCustomHandTarget(currentTargetPos,
                    currentTargetRot);
            }

            if (!poweredOn)
            {
                // soundIsPlaying makes the start and stop sounds play once per power change rather
                // than every frame.
                if (soundIsPlaying)
                {
                    PlaySound(offSound);
                    soundIsPlaying = false;
                }
                
                ironLight.material = redOff;
            }
            else
            {
                ironLight.material = greenOn;
                if (!soundIsPlaying)
                {
                    PlaySound(onSound);
                    soundIsPlaying = true;
                }
            }

            if (poweredOn)
            {
                fireTimer += Time.deltaTime;
                // With the default cooldown of 1, fire spawns once per second of powered use.
                // Resetting to 0 drops any overshoot past the cooldown.
                if (fireTimer >= fireCooldownTime)
                {
                    FirePool.instance.CreatePooledFire(myCharacter,currentTargetPos);
                    fireTimer = 0;
                } 
            }
        }

        protected override void ExitBeingUsedState()
        {
            base.ExitBeingUsedState();
            rightHandTarget = null;
            if (soundIsPlaying)
            {
                PlaySound(offSound);
                soundIsPlaying = false;
            }

            // Reapplying the current power restores redOn or redOff in place of the green light
            // shown during use.
            SetPower(poweredOn);
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();
            // colorTimer is the blend factor for the emission fade-in. For example, after 0.5 s of
            // powered use the emission is halfway between the off and on colors, and the ramp
            // stops just past 1.
            if (poweredOn && CurrentItemState == ItemState.BeingUsed && colorTimer <= 1)
            {
                colorTimer += Time.deltaTime;
                ironMetal.material.SetColor(emission, Color.Lerp(metalEmissionColorOff, metalEmissionColorOn, colorTimer));
                return;
            }

            // The fade-out runs when the iron is unpowered or not in use. The timer may end
            // slightly below 0, where Color.Lerp clamps, leaving the emission at the off color.
            if (colorTimer >= 0)
            {
                colorTimer -= Time.deltaTime;
                ironMetal.material.SetColor(emission, Color.Lerp(metalEmissionColorOff, metalEmissionColorOn, colorTimer));
            }
        }
    }
}
