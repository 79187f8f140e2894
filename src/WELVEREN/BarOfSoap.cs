/*
 * A soap item that babies handle like any edible, while a Daddy uses it to scrub. On use, a
 * separate clean collider is parented to the character and enabled. Each physics step moves it to
 * a target point that eases toward the character's detection raycast hit, and the right-hand IK
 * follows the same point. A two-state machine plays a start sound when the point moves and a stop
 * sound after it has been still for a quarter second. Outside use, the clean collider sits
 * disabled under HierarchyManager.DisabledTransform. Detection prompts and held control labels
 * depend on character type.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class BarOfSoap : Edible
    {
        public enum SoapState { None, Cleaning }

        [Foldout("Soap Debug", false)]
        [SerializeField]
        private SoapState soapState;

        private string soapCleanStart = "Soap_Clean_Start";
        private string soapCleanStop = "Soap_Clean_Stop";

        [Foldout("Soap Properties", false)]
        public Vector3 handOffset;
        [Foldout("Soap Properties", false)]
        public Vector3 currentTargetPos;
        [Foldout("Soap Properties", false)]
        public Collider cleanCollider;
        [Foldout("Soap Properties", false)]
        public Rigidbody cleanRigidbody;

        private string babyDetection = "Looks tasty!";
        private string daddyDetection = "Clean up Ketchup, Gasoline and other liquids";

        /// <summary>
        /// These labels line up by index with sharedControls: ObjectAction, Throw, Drop.
        /// </summary>
        private string[] babyControlMessages = { "Eat", "Throw", "Move" };
        private string[] dadControlMessages = { "Clean", "Throw", "Move" };
        GameControlSprite.Control[] sharedControls = { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop };

        public Vector3 lastPos;
        float cleaningTimer = 0f;

        protected override void Start()
        {
            base.Start();
            // Parks the clean collider away from the soap until it is used.
            cleanCollider.transform.parent = HierarchyManager.DisabledTransform;
        }

        /// <summary>
        /// Both detection setups set identical prompts and controls. In Detected, only the tip text
        /// differs by character type.
        /// </summary>
        public void InitializeDetectedDadyMessage()
        {
            SetDetectedMessages(new string[] { "Pick Up", "Move" });
            SetDetectedControls(new GameControlSprite.Control[] { GameControlSprite.Control.Interact, GameControlSprite.Control.Drop });
        }

        public void InitializeDetectedBabyMessage()
        {
            SetDetectedMessages(new string[] { "Pick Up", "Move" });
            SetDetectedControls(new GameControlSprite.Control[] { GameControlSprite.Control.Interact, GameControlSprite.Control.Drop });

        }
        public override void Detected(Character c)
        {
            // Resets the messages first, then applies the type-specific prompts, and calls the
            // base last.
            InitializeDetectedMessages();

            if (c.characterType == CharacterType.Baby)
            {
                InitializeDetectedBabyMessage();
                SetWELVERENTip(babyDetection);
            }
            else
            {
                InitializeDetectedDadyMessage();
                SetWELVERENTip(daddyDetection);
            }

            base.Detected(c);
        }

        protected override void EnterHeldState()
        {
            base.EnterHeldState();

            // A character type other than Baby or Daddy keeps the base messages but still gets
            // sharedControls.
            if (myCharacter.characterType == CharacterType.Baby)
            {
                SetItemControlMessages(babyControlMessages);
            }
            else if (myCharacter.characterType == CharacterType.Daddy)
            {
                SetItemControlMessages(dadControlMessages);
            }

            SetItemControls(sharedControls);
        }

        protected override void EnterBeingUsedState()
        {
            // Reparented before the type check, so this also happens when a baby uses the soap.
            cleanCollider.transform.parent = myCharacter.transform;
            if (myCharacter.characterType == CharacterType.Baby)
            {
                base.EnterBeingUsedState();
            }

            if (myCharacter.characterType == CharacterType.Daddy)
            {
                currentTargetPos = myCharacter.detection.GetRaycastPos();
                rightHandTarget = myCharacter.iKController.commonHandTargets.customTarget;
                cleanCollider.enabled = true;
                currentTargetPos = myCharacter.detection.GetRaycastPos();
                // Starting with lastPos equal to the target means cleaning begins at once with a
                // fresh 0.25 timer.
                lastPos = currentTargetPos;
                PlaySound(soapCleanStart, false);
                cleaningTimer = 0.25f;
                soapState = SoapState.Cleaning;
            }
        }

        protected override void UpdateBeingUsedState()
        {
            if (myCharacter.characterType == CharacterType.Baby)
            {
                base.UpdateBeingUsedState();
            }

            if (myCharacter.characterType == CharacterType.Daddy)
            {
                if (soapState == SoapState.None)
                {
                    // The lerp factor is Time.deltaTime*10, so at 60 fps about a sixth of the
                    // remaining gap closes each frame.
                    currentTargetPos = Vector3.Lerp(currentTargetPos, myCharacter.detection.GetRaycastPos(), Time.deltaTime * 10f);
                    // In None, lastPos stays where cleaning stopped. Once the smoothed point
                    // drifts more than 0.1 from it, cleaning restarts.
                    if (Vector3.Distance(currentTargetPos, lastPos) > 0.1f)
                    {
                        lastPos = currentTargetPos;
                        PlaySound(soapCleanStart, false);
                        cleaningTimer = 0.25f;
                        soapState = SoapState.Cleaning;
                    }
                }
                else if (soapState == SoapState.Cleaning)
                {
                    // In Cleaning, lastPos is the previous frame's point, so the distance is
                    // per-frame movement. Moving at most 0.05 per frame counts as still, and 0.25
                    // s of stillness (about 15 frames at 60 fps) stops cleaning.
                    lastPos = currentTargetPos;
                    currentTargetPos = Vector3.Lerp(currentTargetPos, myCharacter.detection.GetRaycastPos(), Time.deltaTime * 10f);
                    if (Vector3.Distance(currentTargetPos, lastPos) <= 0.05f)
                    {
                        cleaningTimer -= Time.deltaTime;
                        if (cleaningTimer <= 0f)
                        {
                            soapState = SoapState.None;
                            PlaySound(soapCleanStop, false);
                        }
                    }
                    else
                    {
                        cleaningTimer = 0.25f;
                    }
                }

                // The hand target is updated every frame in both states.
                myCharacter.iKController.commonHandTargets.SetCustomHandTarget(currentTargetPos, Quaternion.Euler(handOffset));
            }
        }

        protected override void FixedUpdateBeingUsedState()
        {
            // Runs for every character type, but only the Daddy branch updates currentTargetPos.
            cleanRigidbody.position = currentTargetPos;
        }

        /// <summary>
        /// Plays the stop sound whether or not it already played, and leaves soapState as it was.
        /// The next use sets the state to Cleaning again anyway.
        /// </summary>
        protected override void ExitBeingUsedState()
        {
            cleanCollider.transform.parent = HierarchyManager.DisabledTransform;
            PlaySound(soapCleanStop, false);
            rightHandTarget = null;
            cleanCollider.enabled = false;
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            if (myCharacter.characterType == CharacterType.Baby)
            {
                return base.ExitBeingUsedStateCondition();
            }

            // A Daddy keeps scrubbing until the action button is released.
            if (myCharacter.characterType == CharacterType.Daddy)
            {
                return myCharacter.controls.actionUp;
            }

            return base.ExitBeingUsedStateCondition();
        }
    }
}
