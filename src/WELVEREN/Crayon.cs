/*
 * A holdable, edible crayon that draws a line on the surface the character aims at while it is in
 * the used state. On start, the owning client picks a random colour index and sends it by RPC to
 * every client, so each copy renames itself and tints its own copies of the stick and line
 * materials the same way. While drawing, the hand IK target eases toward the aimed surface and the
 * stick shrinks with the remaining line. A Baby earns party points, but at most once per cooldown.
 * Entering the dropped state sets the eating flag and re-enters the used state, after which the
 * used-state overrides defer to the base Edible behaviour.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class Crayon : Edible
    {
        [System.Serializable]
        class CrayonColor
        {
            [SerializeField]
            string colorName;
            public string GetColorName() { return colorName; }

            [SerializeField]
            Color color = Color.white;
            public Color GetColor() { return color; }
        }

        [SerializeField]
        CrayonColor[] crayonColors;

        [Foldout("Crayon Properties",true)]
        public Vector3 handOffset;

        public Material crayonMat;
        public Material crayonDrawnMat;

        public MeshRenderer crayonMesh;

        CrayonLineRenderer crayonLineRenderer;

        /// <summary>
        /// scoreCooldown is the number of seconds between party-point awards, and canScoreNextTime
        /// holds the Time.time from which the next award is allowed.
        /// </summary>
        float scoreCooldown = 1;
        float canScoreNextTime;

        public string onSwitch = "Drawing";
        int switchPoints = 10;
        /// <summary>
        /// Set only in EnterBeingDroppedState and never cleared in this class; once it is true,
        /// every used-state override runs the base Edible code instead of drawing.
        /// </summary>
        bool eating;

        string startDrawing = "Start_Drawing";
        string stopDrawing = "Stop_Drawing";

		protected override void Awake()
		{
			base.Awake();

            crayonLineRenderer = GetComponentInChildren<CrayonLineRenderer>();
            // Linked in Awake so that the line renderer already knows this crayon when Start and
            // the colour RPC run.
            crayonLineRenderer.SetCrayon(this);
        }

		protected override void Start()
        {
            base.Start();

            if (crayonLineRenderer == null)
            {
                Debug.LogError("This script requires a child with a CrayonLineRenderer Component");
            }

            SetItemControlMessages("Draw", "Throw", "Eat");

            if(phoView.IsMine)
            {
                // Only the owner rolls the index, and RpcTarget.All includes the sender, so every
                // copy applies the same colour. The int overload of Random.Range excludes its
                // upper bound, so with four colours the index is 0 to 3.
                phoView.RPC("SetCrayonColor", RpcTarget.All, UnityEngine.Random.Range(0, crayonColors.Length));
            }
        }

        [PunRPC]
        void SetCrayonColor(int colorIndex)
        {
            // Prefixes the colour name to the current name; for example, a colour named Red and
            // myName Crayon give Red Crayon.
            myName = crayonColors[colorIndex].GetColorName() + " " + myName;

            // Instantiate copies each material, so tinting this crayon leaves the shared assets
            // and other crayons unchanged.
            crayonMesh.material = Instantiate(crayonMat);
            crayonMesh.material.SetColor("_Color", crayonColors[colorIndex].GetColor());
            crayonDrawnMat = Instantiate(crayonDrawnMat);
            crayonDrawnMat.SetColor("_Color", crayonColors[colorIndex].GetColor());

            crayonLineRenderer.SetCrayonLineMaterial(crayonDrawnMat);

        }

        protected override void EnterBeingUsedState()
        {
            if (eating)
            {
                base.EnterBeingUsedState();
                return;
            }

            transform.SelectMeInEditor();

            // The target sits 0.12 units off the hit surface along its normal, so the hand stays
            // just above the surface being drawn on.
            currentTargetPos = myCharacter.detection.RaycastHit.point + myCharacter.detection.RaycastHit.normal * 0.12f;
            currentTargetRot = myCharacter.detection.GetRaycastRot() * Quaternion.Euler(handOffset);

            rightHandTarget = myCharacter.iKController.commonHandTargets.customTarget;
        }

        Vector3 currentTargetPos;
        Quaternion currentTargetRot;

        protected override void UpdateBeingUsedState()
        {
            if (eating)
            {
                base.UpdateBeingUsedState();
                return;
            }

            // Scores only for a Baby and only while more than 10% of the line remains; that is the
            // same 0.1 threshold that ends drawing in ExitBeingUsedStateCondition.
            if (myCharacter.characterType == CharacterType.Baby && crayonLineRenderer.GetRemainingLineAsPercentage() > 0.1f)
            {
                ScoreDrawing();
            }

            // The Z scale follows the remaining line, so with 0.5 left the stick is half its
            // length along local Z.
            crayonMesh.transform.localScale = new Vector3(1, 1, crayonLineRenderer.GetRemainingLineAsPercentage());

            // A lerp factor of deltaTime times 10 closes about 17% of the remaining gap per frame
            // at 60 fps, which smooths jitter in the aim.
            currentTargetPos = Vector3.Lerp(currentTargetPos, myCharacter.detection.RaycastHit.point + myCharacter.detection.RaycastHit.normal * 0.12f, Time.deltaTime * 10);
            currentTargetRot = Quaternion.Lerp(currentTargetRot, myCharacter.detection.GetRaycastRot() * Quaternion.Euler(handOffset), Time.deltaTime * 15);

            myCharacter.iKController.commonHandTargets.SetCustomHandTarget(currentTargetPos, currentTargetRot);

            bool canDraw = PartyManager.CanViewUGC;

            // The line starts only once the right hand has fully reached its IK target and no line
            // is already in progress, so it starts once per use. It also needs either UGC viewing
            // to be allowed or the holder to be locally owned.
            if (myCharacter.iKController.GetRightHandWeight() >= 1 && !crayonLineRenderer.IsDrawing())
            {
                if ( canDraw|| myCharacter.phoView.IsMine)
                {
                    crayonLineRenderer.StartDrawing();
                    PlaySound(startDrawing);
                }
            }
        }

        public void ScoreDrawing()
        {
            // With a cooldown of 1, a call at 3.2 s scores and blocks further awards until 4.2 s.
            if(Time.time < canScoreNextTime)
            {
                return;
            }

            GameMode.ScorePointPartyPoints(myCharacter, switchPoints, onSwitch);

            canScoreNextTime = Time.time + scoreCooldown;
        }

        protected override void ExitBeingUsedState()
        {
            if (eating)
            {
                base.ExitBeingUsedState();
                return;
            }

            // Clearing the hand target releases the IK before the line is closed and the stop
            // sound plays.
            rightHandTarget = null;
            crayonLineRenderer.StopDrawing();
            PlaySound(stopDrawing);
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            if (eating)
            {
                return base.ExitBeingUsedStateCondition();
            }

            // Finished drawing
            if (crayonLineRenderer.GetRemainingLineAsPercentage() < 0.1f)
            {
                return true;
            }
            // Mouse up
            if (myCharacter.controls.actionUp)
            {
                return true;
            }

            return false;
        }
        protected override void EnterBeingDroppedState()
        {

            // Dropping switches the crayon to eating. The flag is set first so that the used-state
            // overrides reached through EnterItemState fall through to Edible.
            eating = true;
            EnterItemState(ItemState.BeingUsed);
        }

        protected override void FixedUpdateBeingDropped()
        {
            base.FixedUpdateBeingUsedState();
        }

        protected override void ExitBeingDroppedState()
        {
            base.ExitBeingUsedState();
        }
    }
}
