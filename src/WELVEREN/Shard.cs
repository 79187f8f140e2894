/*
 * A shard is an edible that goes straight into a hand slot through inventory.SetShard instead of
 * the inventory. It is eaten from whichever hand is stretched out once the character can eat.
 * While in use, it sends Ate over RPC from the eater's owning client, or drops itself when the
 * character cannot eat. Networking either defers to the base item stream or, by default, sends
 * only the holder's view ID and rebuilds pickup or drop from it, with transform syncing off.
 */
using Homebrew;
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class Shard : Edible
    {
        public Item myPlate;

        [SerializeField]
        [Foldout("Shard Networking", false)]
        private bool UseItemNetworking;
        protected override void Awake()
        {
            base.Awake();
            dadUsable = true;
        }
        protected override void Start()
        {
            base.Start();
        }

        public override void Detected(Character c)
        {
            // Detection is suppressed entirely, and the base Detected never runs.
            return;
        }

        protected override void DestroyItem()
        {
            // The object is deactivated rather than destroyed, so it can be re-enabled and
            // ForceAwake can rerun its setup.
            gameObject.SetActive(false);
        }

        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages(new string[] { "Eat" });
            // This creates one control entry holding the enum's default value.
            SetDetectedControls(new GameControlSprite.Control[1]);
        }

        protected override void InitializeControlMessages()
        {
            base.InitializeControlMessages();
            SetItemControlMessages(WELVERENObject.emptyMessages);
        }

        public void ForceAwake()
        {
            Awake();
        }

        public override void InteractButtonDown(Character c, bool held = false)
        {
            base.InteractButtonDown(c, held);
        }

        [PunRPC]
        public override void PickUp(int characterId)
        {
            if (CurrentItemState == ItemState.DISABLED)
                return;

            base.PickUp(characterId);

            myCharacter.inventory.SetShard(this);
            // The shard registers in its character's hand slot and immediately triggers
            // ActionDown.
            ActionDown();

        }

        [PunRPC]
        public override void Ate(int characterId)
        {
            // The eater is resolved from its view ID, and its shard slot and right-hand target are
            // cleared, before base.Ate runs.
            Character eater = PhotonView.Find(characterId).GetComponent<Character>();
            myCharacter = eater;
            myCharacter.inventory.SetShard(null);
            rightHandTarget = null;
            base.Ate(characterId);
        }

        [PunRPC]
        public override void Drop()
        {
            if (myCharacter == null)
            {
                return;
            }

            // When the holder can't eat, the slot is cleared and physics is restored after the
            // base drop. Otherwise only the base drop runs.
            if (myCharacter.CanEat == false)
            {
                myCharacter.inventory.SetShard(null);
                Debug.Log("here tho");
                base.Drop();
                SetKinematic(false);
                return;
            }

            base.Drop();
        }

        protected override void UpdateBeingUsedState()
        {
            eatTimer += Time.deltaTime;

            // Each hand is checked in turn. A stretched hand on a character able to eat eats the
            // shard, while inability to eat drops it and clears that hand's target.
            if (GetCharacter().inventory.rightHandShard)
            {
                if (GetCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched && GetCharacter().CanEat)
                {
                    EatFromEitherHand();
                }
                else if (!GetCharacter().CanEat)
                {
                    Drop();
                    rightHandTarget = null;
                }
            }

            if (GetCharacter() != null && GetCharacter().inventory.leftHandShard)
            {
                if (GetCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched && GetCharacter().CanEat)
                {
                    EatFromEitherHand();
                }
                else if (!GetCharacter().CanEat)
                {
                    Drop();
                    leftHandTarget = null;
                }
            }
        }

        /// <summary>
        /// This hides the base EatFromEitherHand. Only the client owning the character sends Ate to
        /// everyone, carrying that character's view ID.
        /// </summary>
        new void EatFromEitherHand()
        {
            if (GetCharacter().CanEat == false)
                return;

            if (GetCharacter().phoView.IsMine)
            {
                phoView.RPC("Ate", RpcTarget.All, GetCharacter().phoView.ViewID);
            }
        }

        protected override void FixedUpdateDetectableState()
        {
            base.FixedUpdateDetectableState();
        }

        protected override void GenericChildFunction(int childId, int characterId)
        {
            // childId is ignored, so any child event eats the shard for the given character.
            Ate(characterId);
        }

        public override bool AddToInventoryOnPickup()
        {
            return false;
        }

        public override void ChildToHand()
        {
            if (myCharacter.inventory.nextIsLeftHand == false)
            {
                transform.parent = myCharacter.bodyParts.rightHandHoldPos;
            }
            else
            {
                transform.parent = myCharacter.bodyParts.leftHandHoldPos;
            }

            transform.LocalReset();
            transform.localRotation = Quaternion.identity;
            // Subtracting holdPos's local offset puts holdPos on the hand point. For example,
            // holdPos at (0, 0.1, 0) places the shard at (0, -0.1, 0).
            transform.localPosition = Vector3.zero - (holdPos != null ? holdPos.localPosition : Vector3.zero);
        }

        public override void ChildCollidersToRagdollHand()
        {
            Debug.LogError("CHILDLING ITEM COLLIDERS TO RAGDOLL HAND");

            if (myCharacter.inventory.nextIsLeftHand == false)
            {
                colliders.colliderHolder.parent = myCharacter.bodyParts.ragdollRightHandHoldPos;
            }
            else
            {
                colliders.colliderHolder.parent = myCharacter.bodyParts.ragdollLeftHand.transform;
            }

            colliders.colliderHolder.localRotation = Quaternion.identity;
            // This applies the same offset rule as ChildToHand to the collider holder on the
            // ragdoll hands.
            colliders.colliderHolder.localPosition = Vector3.zero - (holdPos != null ? holdPos.localPosition : Vector3.zero);
        }

        protected override void WriteStream(PhotonStream stream)
        {
            if (UseItemNetworking)
            {
                base.WriteStream(stream);
                return;
            }

            // Without item networking, the stream carries a single int: the holder's view ID, or
            // -1 when nobody holds the shard.
            if (myCharacter != null)
            {
                stream.SendNext(myCharacter.phoView.ViewID);
            }
            else
            {
                stream.SendNext(-1);
            }

        }

        protected override void ReadStream(PhotonStream stream)
        {
            if (UseItemNetworking)
            {
                base.ReadStream(stream);
                return;
            }

            int newCharacterId = (int)stream.ReceiveNext();
            // If both sides have a holder, nothing changes, even if the IDs differ. A remote -1
            // drops the local holder. A remote holder with none locally replays the pickup through
            // Interact, unless the shard is disabled.
            if (myCharacter != null && newCharacterId != -1)
            {
                return;
            }
            else if (myCharacter != null && newCharacterId == -1)
            {
                Drop();
            }
            else if (myCharacter == null && newCharacterId != -1 && CurrentItemState != ItemState.DISABLED)
            {
                Interact(PhotonView.Find(newCharacterId).GetComponent<Character>());
            }
        }

        protected override bool ShouldBeSyncingTransform()
        {
            // Transforms sync only in item-networking mode, and then only when the base also
            // agrees.
            return UseItemNetworking && base.ShouldBeSyncingTransform();
        }
    }
}
