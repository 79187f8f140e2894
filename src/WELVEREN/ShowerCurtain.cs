using UnityEngine;
using Photon.Pun;
using Homebrew;
using AK.Wwise;

namespace WELVEREN
{
    /// <summary>
    /// It's a shower curtain!
    /// </summary>
    public class ShowerCurtain : Interactable
    {
        private enum ClosedState
        {
            Closed,
            ClosedLeft,
            ClosedRight
        }

        [SerializeField] private float closeSpeed = 200f;

        [SerializeField, Foldout("Shower Curtain", true)] private SkinnedMeshRenderer curtainMesh;
        [SerializeField] private Transform startPos;
        [SerializeField] private Transform endPos;
        [SerializeField] private BoxCollider[] myColliders;
        [SerializeField] private BoxCollider[] startColliders;
        [SerializeField] private BoxCollider[] endColliders;

        private string[] close = new string[] { "Close" };
        private string[] open = new string[] { "Open" };

        private string showerCurtainSound = "Shower_Curtain_Open_Close";
        private string collideSound = "Shower_Curtain_Impact";

        /// <summary>
        /// Starts aiming for ClosedLeft; after each interaction the goal switches between
        /// ClosedLeft and Closed.
        /// </summary>
        private ClosedState targetState = ClosedState.ClosedLeft;

        private float blendTime = 0;
        private ClosedState currentState;
        private float scoreCooldown = 0.05f;
        private string openCurtain = "Open Curtain";
        private string closeCurtain = "Close Curtain";
        private int curtainPoints = 1;
        private float canScoreNextTime;
        
        // Hand target points for interactions. Since each online player has one we can use this to pass it in for the duration.
        [Foldout("Shower Curtain Hand Targets", true)]
        [SerializeField] private Transform closeLeft_Start;
        [SerializeField] private Transform closeLeft_Finish;
        
        [SerializeField] private BoxCollider disabledWhenClosed;

        private float lastColSoundTime;

        protected override void Awake()
        {
            base.Awake();
            SetDetectedMessages(open);
            // Off at first, then switched on and off by SetNextTargetState.
            disabledWhenClosed.enabled = false;
        }

        /// <summary>
        /// curtain open when activated
        /// </summary>
        public void CurtainOpen()
        {
            // Scores at most once per 0.05 s.
            if (Time.time < canScoreNextTime)
            {
                return; // unless it has, do nothing
            }

            GameMode.ScorePointPartyPoints(Interacting, curtainPoints, openCurtain);
            canScoreNextTime = Time.time + scoreCooldown;
        }
        
        public void CurtainClose()
        {
            if (Time.time < canScoreNextTime)
            {
                return; // unless it has, do nothing
            }

            GameMode.ScorePointPartyPoints(Interacting, curtainPoints, closeCurtain);
            canScoreNextTime = Time.time + scoreCooldown;
        }

        protected override void EnterInteractingState()
        {
            base.EnterInteractingState();
            if (targetState == ClosedState.ClosedLeft)// If we want to go left
            {
                PlaySound(showerCurtainSound);
                CurtainOpen();
                // Teleport and remain still. This is to make the curtain want to come towards the hand.
                leftHandTarget.transform.position = closeLeft_Start.position;
                leftHandTarget.transform.rotation = closeLeft_Start.rotation;
            }
            else 
            {
                PlaySound(showerCurtainSound);
                CurtainClose();
                leftHandTarget.transform.position = closeLeft_Finish.position;
                leftHandTarget.transform.rotation = closeLeft_Finish.rotation;
            }
        }
        
        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();
            
            // Drag the curtain!
            if (Interacting.iKController.GetLeftHandState() == IKController.HandState.Stretched)
            {
                // Increase this float and blend shapes based on the interaction. 100 is max.
                blendTime += Time.deltaTime * closeSpeed * (targetState == ClosedState.Closed ? -1 : 1);
                
                for (int i = 0; i < myColliders.Length; i++)
                {
                    // Lerp uses blendTime/100 as a 0 to 1 fraction. The three collider arrays must
                    // have the same length.
                    myColliders[i].Lerp(startColliders[i], endColliders[i], blendTime * 0.01f);
                }

                // Moves the parent, so the whole curtain rig slides along with the blend shape.
                transform.parent.position = Vector3.Lerp(startPos.position, endPos.position, blendTime * 0.01f);
                curtainMesh.SetBlendShapeWeight(0, blendTime);

                // Your hand target moves with the curtain
                leftHandTarget.transform.position = Vector3.Lerp(closeLeft_Start.position, closeLeft_Finish.position, blendTime * 0.01f);
            }
        }

        protected override bool ExitInteractingStateCondition()
        {
            // This state ends if you fully pull the curtain.
            // Or when it's fully closed.
            //                    VV hits 100                        VV            hits 0
            return targetState == ClosedState.ClosedLeft && blendTime >= 100 || targetState == ClosedState.Closed && blendTime <= 0;
        }

        protected override void ExitInteractingState()
        {
            base.ExitInteractingState();

            // In the case it did not reach 100/0.
            if (targetState == ClosedState.ClosedLeft)
            {
                // If the interaction ends early, the hand still goes to the end point for the goal
                // state.
                leftHandTarget.transform.position = closeLeft_Finish.position;
            }
            else
            {
                leftHandTarget.transform.position = closeLeft_Start.position;
            }

            // Must run after the hand is reset, because it flips targetState, which the check
            // above reads.
            SetNextTargetState();
        }

        /// <summary>
        /// Sets the target state from whatever we did. This is mostly for UI Information.
        /// </summary>
        private void SetNextTargetState()
        {
            if (targetState == ClosedState.Closed)
            {
                disabledWhenClosed.enabled = false;
                SetDetectedMessages(open);
                currentState = targetState;
                targetState = ClosedState.ClosedLeft;
            }
            else
            {
                disabledWhenClosed.enabled = true;
                SetDetectedMessages(close);
                currentState = targetState;
                targetState = ClosedState.Closed;
            }
        }
        
        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);
            PlayCollisionSound(col);
        }

        private void PlayCollisionSound(Collision col)
        {
            // Impacts slower than 0.5 m/s make no sound.
            if (col.relativeVelocity.magnitude >= 0.5f)
            {
                // Sounds are limited to at most one per 0.25 s.
                if (Time.time - lastColSoundTime > collisionSoundFrequency)
                {
                    PlaySound(collideSound);
                    lastColSoundTime = Time.time;
                }
                else
                {
                    return;
                }
                
                Debug.Log("Ayyyy");
                PlaySound(collideSound);
            }
        }

        private float collisionSoundFrequency = 0.25f;
    }
}
