/*
 * Runs a held bag that swallows items the holder aims at. Using it while a non-character item is
 * detected makes that item the pending target and points the right hand at it. Use ends when the
 * hand is stretched, the target is gone, or on ragdoll or pause. If the owning client then sees
 * the hand stretched, it sends EatItem to all clients. EatItem disables the item, counts it,
 * scores it, updates the "n/max" text and grows the bag's blend shape and collider. The pending
 * target is synced through the Photon stream by view ID, with -1 meaning none.
 */
namespace WELVEREN
{
    using System;
    using Homebrew;
    using Photon.Pun;
    using UnityEngine;

    public class TrashBag : Item
    {

        [FoldoutAttribute("Point Party")]
        [SerializeField]
        private float trashMultiplier = 1.5f;


        [FoldoutAttribute("Point Party")]
        [SerializeField]
        private int pick_up_trash_points = 5;

        [FoldoutAttribute("Point Party")]
        [SerializeField]
        private string pick_up_trash_message = "Trashed ";

        [FoldoutAttribute("Point Party")]
        [SerializeField]
        private int trash_full_points = 100;

        [FoldoutAttribute("Point Party")]
        [SerializeField]
        private string trash_full_message = "Filled Trash Bag";

        [SerializeField]
        [FoldoutAttribute("Trash Bag Properties")]
        private int maxEatable = 10;
        [SerializeField]
        [FoldoutAttribute("Trash Bag Debug")]
        private int numberEaten = 0;
        [SerializeField]
        [FoldoutAttribute("Trash Bag Debug")]
        private float curScaleFactor = 0.0f;
        /// <summary>
        /// Fraction each eaten item adds: 1 / maxEatable, so 0.1 for 10. curScaleFactor therefore
        /// reaches 1 when the bag is full.
        /// </summary>
        private float scaleAdditiveAmount = 0.0f;
        [SerializeField]
        private Item pendingEat;

        [SerializeField]
        private SkinnedMeshRenderer skinnedMeshRenderer;
        [SerializeField]
        private CapsuleCollider mainCol;
        [SerializeField]
        private CapsuleCollider startCol;
        [SerializeField]
        private CapsuleCollider endCol;

        private string uiText = string.Empty;

        private string pickupSound = "Trash_Bag_Fill";

        /// <summary>
        /// Captured from the base controls in InitializeControlMessages so UpdateHeldState can
        /// restore them when nothing is aimed at.
        /// </summary>
        private string[] defaultControls;
        private string[] canThrowAwayItemSpritesControls = new string[] { "Put In Bag", "Throw", "Move" };
        private GameControlSprite.Control[] defaultSprites;
        private GameControlSprite.Control[] canThrowAwayItemSprites = new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop };

        protected override void Awake()
        {
            base.Awake();
            // Initial counter text, for example "0/10".
            uiText = "0/" + maxEatable.ToString();
            scaleAdditiveAmount = 1.0f / (float)maxEatable;
        }

        public override void ActionDown()
        {
            base.ActionDown();
        }

        protected override void EnterBeingUsedState()
        {
            base.EnterBeingUsedState();

            // A full bag sets no target, so the exit condition finds pendingEat null and use ends
            // at once.
            if(numberEaten >= maxEatable)
            {
                return;
            }

            if(myCharacter.detection.CurrentDetectedObject)
            {
                Item detected = myCharacter.detection.CurrentDetectedObject.GetComponent<Item>();

                // Characters are never taken as the pending target.
                if(detected is Character)
                {
                    return;
                }

                if(detected)
                {
                    SetPendingEat(detected);
                }
            }
        }

        protected override void UpdateHeldState()
        {
            base.UpdateHeldState();

            if(myCharacter.phoView.IsMine)
            {
                // Only the owning client changes the hints: "Put In Bag" is shown while an Item is
                // detected.
                if(myCharacter.detection.CurrentDetectedObject && myCharacter.detection.CurrentDetectedObject is Item)
                {
                    Debug.Log("here tho");

                    SetItemControlMessages(canThrowAwayItemSpritesControls);
                    SetItemControls(canThrowAwayItemSprites);
                }
                else
                {
                    SetItemControlMessages(defaultControls);
                    SetItemControls(defaultSprites);
                }
            }
        }

        protected override void SetCharacter(Character myCharacter)
        {
            base.SetCharacter(myCharacter);
            // A change of holder drops any pending target, so the right-hand target is cleared
            // too.
            SetPendingEat(null);
        }

        protected override void ExitBeingUsedState()
        {
            base.ExitBeingUsedState();

            // Only the owner sends the RPC, and only if the right hand is stretched at exit. Exits
            // with the hand not stretched eat nothing.
            if(myCharacter && pendingEat && myCharacter.phoView.IsMine && myCharacter.iKController.GetRightHandState() == IKController.HandState.Stretched)
            {
                phoView.RPC("EatItem", RpcTarget.All, pendingEat.phoView.ViewID);
            }
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            // The checks run in order: ragdoll, pause, stretched hand, then missing target. Any
            // one of them ends use.
            if(myCharacter.ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE)
            {
                return true;
            }

            if(myCharacter.IsPaused())
            {
                return true;
            }

            if(myCharacter.iKController.GetRightHandState() == IKController.HandState.Stretched)
            {
                return true;
            }

            if(pendingEat == null)
            {
                return true;
            }

            return false;
        }

        public override String GetUIText()
        {
            return uiText;
        }

        void SetPendingEat(Item toEat)
        {
            pendingEat = toEat;

            if(pendingEat)
            {
                rightHandTarget = pendingEat.transform;
            }
            else
            {
                rightHandTarget = null;
            }
        }

        [PunRPC]
        public void EatItem(int itemId)
        {
            PlaySound(pickupSound);
            SetPendingEat(null);

            Item itemBeingEaten = PhotonView.Find(itemId).GetComponent<Item>();

            itemBeingEaten.Disable(true);

            numberEaten++;

            // From the sixth item on, the bag's sound switch is set to Full.
            if(numberEaten > 5)
            {
                SoundManager.SetSwitch("TrashBag", "Full", gameObject);
            }

            // The item that fills the bag scores trash_full_points (100 by default) instead of its
            // own points.
            if(numberEaten == maxEatable)
            {
                GameMode.ScorePointPartyPoints(myCharacter, trash_full_points, trash_full_message);
            }
            else if(itemBeingEaten is Edible)
            {
                // For example, eat points of 7 × 1.5 = 10.5, truncated to 10, plus 1 gives 11.
                int points = 1 + (int)((itemBeingEaten as Edible).CalculateEatPoints() * trashMultiplier);
                GameMode.ScorePointPartyPoints(myCharacter, points, pick_up_trash_message + itemBeingEaten.GetWELVERENName());
            }
            else
            {
                GameMode.ScorePointPartyPoints(myCharacter, pick_up_trash_points, pick_up_trash_message + itemBeingEaten.GetWELVERENName());
            }

            UpdateUI();
            IncrementScale();
        }

        void UpdateUI()
        {
            uiText = numberEaten.ToString() + "/" + maxEatable.ToString();
        }

        void IncrementScale()
        {
            curScaleFactor += (scaleAdditiveAmount);
            // The blend weight runs from 0 to 100. After 3 of 10 items the factor is 0.3, giving a
            // weight of 30.
            skinnedMeshRenderer.SetBlendShapeWeight(0, curScaleFactor * 100.0f);

            // The main collider follows the same 0–1 fraction between the start and end colliders
            // as the mesh does.
            mainCol.Lerp(startCol, endCol, curScaleFactor);
        }

        protected override void InitializeControlMessages()
        {
            base.InitializeControlMessages();

            defaultControls = GetItemControlMessages();
            // Runs after base setup so the defaults are the base item's control texts and sprites.
            defaultSprites = GetItemControls(); ;
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);

            // Written after the base data. ReadStream must read exactly this one int in the same
            // position.
            stream.SendNext(pendingEat ? pendingEat.phoView.ViewID : -1);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);

            int toReceive = (int)stream.ReceiveNext();

            // An ID that is not found gives null through the ?. operator, leaving no target.
            SetPendingEat(toReceive == -1 ? null : PhotonView.Find(toReceive)?.GetComponent<Item>());
        }
    }
}
