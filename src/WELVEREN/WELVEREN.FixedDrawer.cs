/*
 * Moves a drawer between its start position and an offset target by moving the transform directly,
 * with no physics. When the interacting character's left hand stretches toward it, the drawer
 * toggles its open flag once. FixedUpdate then lerps toward the matching end for as long as the
 * state is Interacting. The interaction ends when the lerp value passes either end. An optional
 * spawn area spawns its item on the first use.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class FixedDrawer : Interactable
    {

        [Foldout("Drawer Properties")]
        [Tooltip("Target position is relative to this transform")]
        public Vector3 targetPos;

        [Foldout("Drawer Properties")]
        [Tooltip("Number of seconds it takes to open/close the drawer")]
        public float openSpeed = 2f;

        [Foldout("Drawer Debug")]
        [SerializeField]
        bool open;

        [Foldout("Drawer Debug")]
        [SerializeField]
        bool prevOpen;

        [Foldout("Drawer Debug")]
        [SerializeField]
        float openLerpValue;

        [Foldout("Drawer Properties (Optional)")]
        [SerializeField]
        SpawnArea spawnOnDrawerOpen;

        [Foldout("Drawer Sounds")]
        public string drawerOpen = "Drawer_Open";

        [Foldout("Drawer Sounds")]
        public string drawerClose = "Drawer_Close";

        /// <summary>
        /// Makes each interaction toggle the drawer only once, and gates the movement in
        /// FixedUpdate. It is cleared on enter and exit.
        /// </summary>
        bool switched;

        static string openString = "Open";
        static string closedString = "Close";


        public override void Interact(Character character)
        {
            if (spawnOnDrawerOpen)
            {
                if (PhotonNetwork.IsMasterClient) spawnOnDrawerOpen.SpawnItem();
                spawnOnDrawerOpen = null;
            }
            base.Interact(character);
        }

        Vector3 startPosition, targetPosition;

        protected override void EnterInteractingState()
        {
            // Pulling the lerp value just inside 0..1 keeps ExitInteractingStateCondition from
            // being true at once. Otherwise the interaction would end before the hand could reach
            // the drawer.
            openLerpValue = Mathf.Clamp(openLerpValue, 0.01f, 0.999f);
            switched = false;
            base.EnterInteractingState();
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();
            // Toggles only once the left hand reaches this object. The UI then offers the opposite
            // action to the new state.
            if (GetInteractingCharacter().iKController.GetCurrentInteractableTarget() == this && GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched && !switched)
            {
                open = !open;
                PlaySound(open ? drawerOpen : drawerClose);
                SetUIInfo(open ? closedString : openString);
                switched = true;
            }
        }
        protected override void ExitInteractingState()
        {
            base.ExitInteractingState();
            switched = false;
        }
        protected override bool ExitInteractingStateCondition()
        {
            // Ends the interaction once the movement runs past either end. The value can overshoot
            // slightly, for example to 1.009, because it is not clamped here.
            return openLerpValue >= 1f || openLerpValue <= 0f;
        }

        protected override void Awake()
        {
            base.Awake();
            // Both ends are captured in local space at Awake. targetPos is an offset added to the
            // starting local position.
            startPosition = transform.localPosition;
            targetPosition = transform.localPosition + targetPos;
        }

        private void FixedUpdate()
        {
            // Example: openSpeed 2 with a 0.02 s physics step adds 0.01 per step. Going from 0.01
            // to past 1 takes about 100 steps, roughly 2 seconds.
            if (switched && GetInteractState() == InteractState.Interacting)
            {
                if (open)
                {
                    if(openLerpValue < 1f)
                    {
                        openLerpValue += Time.deltaTime / openSpeed;
                        transform.localPosition = Vector3.Lerp(startPosition, targetPosition, openLerpValue);
                    }
                }
                else
                {
                    if(openLerpValue > 0f)
                    {
                        openLerpValue -= Time.deltaTime / openSpeed;
                        transform.localPosition = Vector3.Lerp(startPosition, targetPosition, openLerpValue);
                    }
                }
            }
        }
    }
}
