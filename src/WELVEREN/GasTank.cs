/*
 * Lets a character pour a gas can of the accepted type into the GasPowered parent. Pressing
 * interact with the wrong item makes the character shrug. The right can opens a reusable tank UI
 * and starts the interaction. While the right hand is stretched each frame, the tank fills and the
 * can's lifeTime drains. The interaction ends when the character walks too far away or the tank is
 * full, and the exit condition also covers releasing the button and the can running dry.
 */
using UnityEngine;

namespace WELVEREN
{
    using Homebrew;
    public class GasTank : Interactable
    {
        public Color pourColor;
        [SerializeField]
        private float maxDistanceCharacterCanBe = 3f;
        [SerializeField]
        private GasCan.GasType acceptedGas;
        [SerializeField]
        [Foldout("Optional")]
        private WELVERENObject fillingUp;
        [SerializeField]
        GasTankUI tankUI;
        [SerializeField]
        Transform uiTarget;
        [SerializeField]
        private Transform pourEndPoint;
        /// <summary>
        /// Found once in Awake on a parent. All fill and full checks go through it.
        /// </summary>
        private GasPowered toFill;
        /// <summary>
        /// Created lazily on the first valid press, then reused and only toggled active afterwards.
        /// </summary>
        private GasTankUI activeUI;

        protected override void Awake()
        {
            base.Awake();

            toFill = GetComponentInParent<GasPowered>();
        }

        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages("Fill");
            SetDetectedControls(GameControlSprite.Control.Interact);
        }

        public override void InteractButtonDown(Character c, bool held = false)
        {
            // Rejects anything that is not a GasCan, and any GasCan whose gas type differs from
            // acceptedGas. In both cases base.InteractButtonDown is not reached.
            if(!(c.inventory.curItem is GasCan) || (c.inventory.curItem as GasCan)._GasType != acceptedGas)
            {
                c.Shrug();
                return;
            }
            if(activeUI == null)
            {
                activeUI = Instantiate<GasTankUI>(tankUI);
            }
            activeUI.SetTarget(c, toFill, uiTarget);
            activeUI.gameObject.SetActive(true);
            base.InteractButtonDown(c, held);
        }
        private GasCan can;
        bool pouring;

        protected override void EnterInteractingState()
        {
            // fillingUp is optional, so its view is requested only when it is assigned.
            if(fillingUp != null) fillingUp.RequestPhotonView();
            // can is cleared before base runs, so a can from an earlier interaction is never
            // reused. It stays null unless the current item is a GasCan.
            can = null;
            base.EnterInteractingState();
            if (Interacting.inventory.curItem is GasCan)
            {
                can = (Interacting.inventory.curItem as GasCan);
                can.PlaySound((Interacting.inventory.curItem as ParticleGun).shootLoopShot);
            }
            pouring = false;
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();
            // Checked before any pouring each frame. Walking more than maxDistanceCharacterCanBe
            // (3 by default) away, or a full tank, ends the interaction at once.
            if (Vector3.Distance(Interacting.transform.position, transform.position) > maxDistanceCharacterCanBe || toFill.IsFull())
            {
                CompleteInteraction();
                return;
            }

            if (Interacting.iKController.GetRightHandState() == IKController.HandState.Stretched)
            {
                // Example: one second of a stretched hand adds 0.2 through FillTank and removes 2
                // from the can's lifeTime. Both amounts scale with frame time.
                toFill.FillTank(Time.deltaTime * 0.2f);
                can.lifeTime -= Time.deltaTime * 2f;
                // pouring makes the colour, the animation trigger and the pour points be set only
                // once per interaction. CompleteInteraction and EnterInteractingState clear it.
                if (!pouring)
                {
                    pouring = true;
                    Interacting.effector.drinkMesh.material.SetColor("_Color", pourColor);
                    Interacting.effector.drinkAnimator.SetTrigger("Play");
                    Interacting.effector.SetPourPoints(can.pourPoint, pourEndPoint);
                }
            }
        }
        protected override void CompleteInteraction()
        {
            // This code runs before base.CompleteInteraction because the base call clears
            // Interacting, which the effector calls below need.
            if (can)
            {
                can.PlaySound(can.shootLoopShotStop);
            }
            Interacting.effector.SetPourPoints(null, null);
            Interacting.effector.drinkAnimator.SetTrigger("Stop");
            base.CompleteInteraction();
            activeUI?.gameObject.SetActive(false);
            pouring = false;
        }

        protected override bool ExitInteractingStateCondition()
        {
            // Exit requires the right hand to be stretched, plus one of these: the local owner
            // released interact, a remote copy received no character id, the can's lifeTime ran
            // out, or the tank is full.
            return (Interacting.phoView.IsMine && !Interacting.controls.interactHeld ||
                (!Interacting.phoView.IsMine && characterId == -1) ||
                can.lifeTime <= 0f ||
                toFill.IsFull()) && Interacting.iKController.GetRightHandState() == IKController.HandState.Stretched;
        }
    }
}
