/*
 * An Edible that behaves differently when a Baby holds it. On pickup by a Baby it is used at once,
 * its control prompts are cleared and entering use applies plasticBagBuff. For a Baby, the
 * use-state update and exit do nothing and the exit condition stays false, so the item remains in
 * use. Other characters get the base Edible behaviour, with the control messages saved at
 * initialization restored. SetHandTargets and ClearHandTargets swap the IK hand targets to this
 * bag's hold points.
 */
using UnityEngine;
using Photon;

namespace WELVEREN
{
    public class PlasticBag : Edible
    {
        [SerializeField, Homebrew.Foldout("Plastic Bag Properties", false)]
        public Buff plasticBagBuff;
        [SerializeField, Homebrew.Foldout("Plastic Bag Properties", false)]
        private Transform leftHandHoldTarget;
        [SerializeField, Homebrew.Foldout("Plastic Bag Properties", false)]
        private Transform rightHandHoldTarget;
        [SerializeField]
        private SkinTransform skinTransform;
        public SkinTransform MeshSkinTransform
        {
            get
            {
                return skinTransform; 
            }
        }
        string[] defaultControlMessages;

        protected override void InitializeControlMessages()
        {
            base.InitializeControlMessages();

            // The messages are captured only on the first initialization, so clearing them for a
            // Baby later does not overwrite the saved copy.
            if (defaultControlMessages == null)
            {
                defaultControlMessages = GetItemControlMessages();
            }
        }

        public override void PickUp(int characterId)
        {
            base.PickUp(characterId);

            if (myCharacter.characterType == CharacterType.Baby)
            {
                // ActionDown starts using the item right after pickup, and the empty message array
                // hides the prompts from the baby.
                ActionDown();
                SetItemControlMessages(new string[] { });
            }
            else
            {
                SetItemControlMessages(defaultControlMessages);
            }
        }

        protected override void EnterBeingUsedState()
        {
            if (myCharacter.characterType == CharacterType.Baby)
            {
                // Passes -1.0 as the buff's second argument; the base Edible use-state entry is
                // not run for a Baby.
                myCharacter.buffManager.Buff(plasticBagBuff, -1.0f);
            }
            else
            {
                base.EnterBeingUsedState();
            }
        }

        protected override void UpdateBeingUsedState()
        {
            if (myCharacter.characterType == CharacterType.Baby)
            {
            }
            else
            {
                base.UpdateBeingUsedState();
            }
        }

        protected override void ExitBeingUsedState()
        {
            if (myCharacter.characterType == CharacterType.Baby)
            {
            }
            else
            {
                base.ExitBeingUsedState();
            }
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            // The null-conditional comparison is false when myCharacter is null, so the base
            // condition decides in that case.
            if (myCharacter?.characterType == CharacterType.Baby)
            {
                return false;
            }
            return base.ExitBeingUsedStateCondition();
        }

        public void SetHandTargets()
        {
            rightHandTarget = rightHandHoldTarget;
            leftHandTarget = leftHandHoldTarget;
        }

        public void ClearHandTargets()
        {
            rightHandTarget = null;
            leftHandTarget = null;
        }
    }
}
