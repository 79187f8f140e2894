/*
 * Held item that sprays while in the BeingUsed state and uses up a fill level from 1 down to 0
 * over sprayTime seconds of spraying. Entering the state resets a short delay and sets the
 * right-hand IK target. Each update starts the spray once, if fill remains, by playing particles,
 * enabling extinguishCollider and starting the loop sound; after that it drains fill and turns the
 * UI needle. Leaving the state stops the effects and plays the stop sounds. While a Baby sprays,
 * the fixed update knocks it backward.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class FireExtinguisher : Item
    {
        #region Variables
        [Tooltip("How long the extinguisher can spray for in a long burst"), SerializeField, Foldout("Fire Extinguisher Properties", false)]
        public float sprayTime = 3f;

        [Foldout("Fire Extinguisher Properties", false)]
        public ParticleSystem smokeParticleSystem;
        [Foldout("Fire Extinguisher Properties", false)]
        [SerializeField]
        private float fill = 1f;
        [Foldout("Fire Extinguisher Properties", false)]
        public float physicsEffectPower;
        [Foldout("Fire Extinguisher Properties", false)]
        [SerializeField]
        private float babyKnockBackPower = 0.05f;
        [SerializeField, Foldout("Fire Extinguisher Properties", false)]
        private float initialKnockBackPower = 5f;

        [Foldout("Fire Extinguisher Properties", false)]
        public Rigidbody nozzle;
        [Foldout("Fire Extinguisher Properties", false)]
        public Collider extinguishCollider;

        [Foldout("Fire Extinguisher Properties", false)]
        private float sprayDelay;

        public Transform armature;
        private FireExtinguisherUI myUI;

        private string sprayLoop = "FireExtinguisher_Spray";
        private string sprayStop = "FireExtinguisher_Spray_Stop";
        private string sprayEmpty = "FireExtinguisher_Empty";

        #endregion
        protected override void Start()
        {
            if (armature)
                armature.transform.parent = HierarchyManager.VisualJoints;
            base.Start();
            // The 'as' cast leaves myUI null if the prefab is not a FireExtinguisherUI, and
            // UpdateNeedle then does nothing.
            myUI = itemUniqueUIPrefab as FireExtinguisherUI;
        }

        protected override void InitializeControlMessages()
        {
            // Messages and controls pair up by index: Spray with ObjectAction, Throw with Throw,
            // and Move with Drop.
            SetItemControlMessages(new string[] { "Spray", "Throw", "Move" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

        [PunRPC]
        public override void PickUp(int id)
        {
            base.PickUp(id);

            // After pickup, the spawned UI instance replaces the prefab reference, so the needle
            // that moves is the one on screen.
            if (activeItemUI != null)
            {
                myUI = activeItemUI as FireExtinguisherUI;
            }

        }

        [PunRPC]
        public override void Drop()
        {
            base.Drop();
        }

        public override void OnSelect()
        {

        }

        public override void OnDeselect()
        {

        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();

            // Outside BeingUsed, the spray trigger is forced off every frame, whether or not
            // ExitBeingUsedState has run.
            if (GetItemState() != ItemState.BeingUsed)
            {
                extinguishCollider.enabled = false;
            }
        }

        #region States
        #region BeingUsed

        protected override void EnterBeingUsedState()
        {
            sprayDelay = 0;
            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
            // The collider starts off so that the first update sees it disabled and starts the
            // spray, provided fill remains.
            extinguishCollider.enabled = false;
        }

        protected override void UpdateBeingUsedState()
        {
            if (sprayDelay < 0.25f)
            {
                sprayDelay += Time.deltaTime;
            }

            // The disabled collider marks that spraying has not started yet. With fill at or below
            // 0 the spray never starts, so nothing is drained.
            if (!extinguishCollider.enabled)
            {
                if (fill > 0)
                {
                    smokeParticleSystem.Play();
                    extinguishCollider.enabled = true;
                    PlaySound(sprayLoop);
                }
            }
            else
            {
                // Drains 1/sprayTime per second: with sprayTime 3, full to empty takes 3 s of
                // spraying. Fill can drop slightly below 0 by one frame's drain.
                fill -= Time.deltaTime * (1f / sprayTime);

                UpdateNeedle();
            }
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            if (fill <= 0 && sprayDelay > 0.25f)
            {
                return true;
            }

            return base.ExitBeingUsedStateCondition();
        }

        protected override void FixedUpdateBeingUsedState()
        {
            if (nozzle)
            {
                nozzle.AddForce(GetCharacter().animController.GetBone(HumanBodyBones.Neck).position + GetCharacter().cameras.GetForwardVector() * physicsEffectPower, ForceMode.Acceleration);

            }

            // A Baby spraying with fill above 0.001 is pushed opposite its camera's forward
            // direction. If it is not ragdolling yet it is knocked into a ragdoll once; after that
            // a smaller force is added on each physics step.
            if (myCharacter.characterType == CharacterType.Baby && fill > 0.001f)
            {
                if (myCharacter.ragdoll.GetRagdollState() != Ragdoll.RagdollState.Ragdolling)
                {
                    //Hit them once
                    myCharacter.ragdoll.PlayWithForce(0.5f, (-myCharacter.cameras.GetCurrentForwardVector() * initialKnockBackPower), true);
                }
                else
                {
                    //Then just make them timid
                    myCharacter.ragdoll.AddForce((-myCharacter.cameras.GetCurrentForwardVector() * babyKnockBackPower));
                }

            }

        }

        protected override void ExitBeingUsedState()
        {
            // rightHandTarget is set only by EnterBeingUsedState, so it shows the spray effects
            // may be running and need stopping.
            if (rightHandTarget != null)
            {
                smokeParticleSystem.Stop();
                extinguishCollider.enabled = false;
                rightHandTarget = null;
            }

            // The empty sound uses the same test as the early exit, and the stop sound plays every
            // time.
            if (fill <= 0 && sprayDelay > 0.25f)
            {
                PlaySound(sprayEmpty);
            }

            PlaySound(sprayStop);

        }

        #region Helper Functions
        public void UpdateNeedle()
        {
            if (myUI != null && myUI.needle)
            {
                // The angle works out to -240·fill: full (1) gives -240°, half gives -120°, and
                // empty gives 0°.
                myUI.needle.localEulerAngles = new Vector3(0f, 0f, -240f + (240f - 240f * fill));
            }
        }

        #endregion
        #endregion
        #region Held
        protected override void EnterHeldState()
        {
            base.EnterHeldState();

        }

        #endregion
        #region BeingMoved
        protected override void EnterBeingMovedState()
        {
            base.EnterBeingMovedState();
        }
        #endregion

        #endregion
    }
}
