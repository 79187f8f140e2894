/*
 * Drives a blender base that can be plugged in. It tracks power and explosion state, holds the cup
 * sitting on it, fades a power light, and routes a character's interaction to placing a cup,
 * blending a held item, climbing into the cup's vehicle, or a plain item interaction. Power
 * arrives through SetPower, which refuses power once the base has exploded. The cup side sets the
 * link through SetCup. Explode runs as a Photon RPC: it scores points, swaps the mesh and throws
 * the cup off. ItemUpdate shows the cup collider only while a cup is attached and moves the light
 * between red and green.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class BlenderBase : Item, Electronic
    {
        #region Declarations

        [Foldout("BlenderBase Propertes", false)]
        public Collider cupCollider;

        #region Electronic
        [Foldout("Electronic Properties", false)]
        public float connectedMassMultiplier = 1f;
        [Foldout("Electronic Properties", false)]
        public Transform cable;
        [Foldout("Electronic Properties", false)]
        public ConfigurableJoint startJoint;
        [Foldout("Electronic Properties", false)]
        public PowerPlug myPlug;

        [Foldout("Electronic Properties", false)]
        public Explosion toSpawn;
        [Foldout("Electronic Properties", false)]
        public float explosionRadius = 3f;
        [Foldout("Electronic Properties", false)]
        public Mesh explodedMesh;
        [Foldout("Electronic Properties", false)]
        public MeshFilter meshFilter;
        #endregion

        #region Blender
        [Foldout("Blender Properties", false)]
        [SerializeField]
        private MeshRenderer powerLight;
        [Foldout("Electronic Debug", false)]
        [SerializeField]
        protected bool poweredOn;
        [Foldout("Electronic Debug", false)]
        [SerializeField]
        protected bool exploded;
        [SerializeField]
        [Foldout("Blender Properties", false)]
        private BlenderBase_Interactable blenderInteractable;
        [Foldout("Blender Properties", false)]
        public Transform cupPosition;
        [Foldout("Blender Properties", false)]
        public HandTarget cupReplacePosition;

        [SerializeField]
        [Foldout("Blender Debug", false)]
        private BlenderCup blenderCup;
        public BlenderCup AttachedCup { get { return blenderCup; } }
        #endregion

        #region Sound

        private string blenderOff = "Blender_TurnOff";
        private string blenderOn = "Blender_TurnOn";

        #endregion


        #region GameMode
        /// <summary>
        /// Label sent with the party points when the blender explodes; switchPoints is the amount
        /// awarded.
        /// </summary>
        public string offSwitch = "Exploded";
        private int switchPoints = 500;
        #endregion

        #region UI
        private string grab = "Grab";
        private string placeCup = "Place cup";
        private string blend = "Blend";
        private string enterBlender = "Get in Blender";
        #endregion

        private float unExplodeTime;

        private Color offColor = Color.red;
        private Color onColor = Color.green;
        private string _Color = "_Color";
        private string _EmissionColor = "_EmissionColor";
        private Color lightColor;

        [Foldout("Blender Debug", false)]
        [SerializeField]
        private float lightTimer = 0;

        #endregion

        #region Overrides

        protected override void Start()
        {
            base.Start();
            // Moving the cable under HierarchyManager.VisualJoints takes it out of this item's
            // hierarchy, so it stops following the blender's transform as a child.
            cable.parent = HierarchyManager.VisualJoints;
        }
        #endregion

        #region Electronic
        public bool IsPoweredOn() { return poweredOn; }

        public void SetPower(bool input) 
        { 
            // The off sound plays only on a real change from on to off, so this check has to run
            // before poweredOn is overwritten.
            if(input == false && poweredOn == true)
            {
                PlaySound(blenderOff);
            }
            // An exploded blender stays unpowered whatever the input: SetPower(true) after Explode
            // leaves poweredOn false.
            poweredOn = input && !exploded; 

            // The on sound needs an attached cup, and it plays on every call that leaves power on,
            // even if power was already on.
            if(poweredOn == true && blenderCup)
            {
                PlaySound(blenderOn);
            }
        }

        public bool IsExploded() { return exploded; }

        [Photon.Pun.PunRPC]
        public void Explode()
        {
            Debug.Log("EXPLODING");
            meshFilter.mesh = explodedMesh;
            // The effect is scaled evenly by explosionRadius; the default of 3 gives a scale of
            // (3, 3, 3).
            Instantiate(toSpawn, transform.position, transform.rotation).transform.localScale = new Vector3(explosionRadius, explosionRadius, explosionRadius);
            GameMode.ScorePointPartyPoints(lastCharacter, switchPoints, offSwitch);
            exploded = true;
            unExplodeTime = Time.time + 1;
            // Power is cleared before the cup is detached, so the SetCup(null) call that comes
            // back from the cup plays no off sound.
            poweredOn = false;
            // Detaching turns the cup's colliders solid and its body non-kinematic again (see
            // BlenderCup.SetAttachedBase), so the upward impulse that follows can move it.
            AttachedCup.SetAttachedBase(null);
            AttachedCup.GetRigidbody().AddForce(transform.up * 5f, ForceMode.Impulse);
            Debug.Log("WHADUHEK");
        }
        #endregion

        #region Item
        protected override void ItemUpdate()
        {
            base.ItemUpdate();
            cupCollider.gameObject.SetActive(blenderCup != null);

            if (poweredOn)
            {
                // lightTimer can overshoot 1 or drop below 0 by one step. Color.Lerp clamps its t,
                // so the colour still lands exactly on green or red, and the material is then left
                // alone.
                if (lightTimer < 1)
                {
                    lightTimer += Time.deltaTime * 2;
                    lightColor = Color.Lerp(offColor, onColor, lightTimer);
                    powerLight.material.SetColor(_Color, lightColor);
                    powerLight.material.SetColor(_EmissionColor, lightColor);
                }
            }
            else
            {
                if(lightTimer > 0)
                {
                    lightTimer -= Time.deltaTime * 2;
                    lightColor = Color.Lerp(offColor, onColor, lightTimer);
                    powerLight.material.SetColor(_Color, lightColor);
                    powerLight.material.SetColor(_EmissionColor, lightColor);
                }
            }
        }

        /// <summary>
        /// Picks the prompt in priority order. With an item in hand: Blend if a cup is on and power
        /// is on, Place cup if the item is a cup, otherwise Grab. With empty hands: Grab unless a
        /// cup is attached and the character is a Baby, who gets Get in Blender.
        /// </summary>
        public override void Detected(Character c)
        {
            if(c.inventory.curItem != null)
            {
                if(blenderCup != null && poweredOn == true)
                {
                    SetUIInfo(blend);
                }
                else if(c.inventory.curItem is BlenderCup)
                {
                    SetUIInfo(placeCup);
                }
                else
                {
                    SetUIInfo(grab);
                }
            }
            else if(AttachedCup == null)
            {
                SetUIInfo(grab);
            }
            else
            {
                if(c.characterType == CharacterType.Baby)
                {
                    SetUIInfo(enterBlender);
                }
                else
                {
                    SetUIInfo(grab);
                }
            }

            base.Detected(c);
        }

        /// <summary>
        /// Uses the same cases as Detected. Placing and blending go through blenderInteractable. A
        /// Baby enters the cup's vehicle only while the vehicle state is None. Anything else falls
        /// through to the base Item interaction.
        /// </summary>
        public override void Interact(Character interactor)
        {
            if(interactor.inventory.curItem is BlenderCup && blenderCup == null)
            {
                Debug.Log("Interacting with the base....");
                blenderInteractable.Interact(interactor);
            }

            else if(blenderCup != null && interactor.inventory.curItem != null && poweredOn)
            {
                Debug.Log("Interacting with the base....");
                blenderInteractable.Interact(interactor);
            }

          else if( interactor.characterType == CharacterType.Baby && blenderCup != null && blenderCup.BlenderVehicle.GetVehicleState() == BlenderVehicle.VehicleState.None)
            {
                Debug.Log("Entering with the blender....");
                blenderCup.BlenderVehicle.Interact(interactor);
            }

            else
            {
                base.Interact(interactor);
            }
        }
        #endregion

        #region BlenderBase

        /// <summary>
        /// BlenderCup.SetAttachedBase calls this on both attach and detach. With power on,
        /// attaching plays the on sound and detaching plays the off sound; with power off, it only
        /// stores the reference.
        /// </summary>
        public void SetCup(BlenderCup blenderCup)
        {
            this.blenderCup = blenderCup;
            if (blenderCup && poweredOn)
            {
                PlaySound(blenderOn);
            }

            if(!blenderCup && poweredOn)
            {
                PlaySound(blenderOff);
            }
        }
        #endregion

        #region PowerPlug
        /// <summary>
        /// BlenderCup.Blend uses this to shrink the plug together with a blended electronic.
        /// </summary>
        public PowerPlug GetPlug()
        {
            return myPlug;
        }
        #endregion
    }
}
