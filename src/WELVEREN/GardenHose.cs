/*
 * A held hose that, while it is in use and the right hand is fully reached, casts a ray from the
 * character camera on every post-stretch late update. It draws a two-point line from the nozzle to
 * the hit point, or to maxRange ahead of the nozzle when nothing is hit. Bodies near the end point
 * are pushed outward, a character whose collider the ray struck is ragdolled, and the start and
 * end particle effects are stepped by hand. The used-state update scrolls the line texture, and
 * the fixed update pushes the holder backward as recoil. Leaving the used state hides the line,
 * clears the effects and resets spraying, so the next use sets the line up again.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    [RequireComponent(typeof(LineRenderer))]
    public class GardenHose : Item
    {
        [Foldout("Hose Properties", false)]
        [Tooltip("Where the line will start")]
        public Transform nozzlePos;
        [Foldout("Hose Properties", false)]
        [Tooltip("Max length for the line")]
        public float maxRange = 100f;
        [Foldout("Hose Properties", false)]
        [Tooltip("Effect played at the start of the line")]
        public ParticleSystem lineStartEffect;
        [Tooltip("Effect played at the end of the line")]
        [Foldout("Hose Properties", false)]
        public ParticleSystem lineEndEffect;
        [Tooltip("Layers this spray can hit")]
        [Foldout("Hose Properties", false)]
        public LayerMask rayCastLayers;
        [Foldout("Hose Properties", false)]
        [Tooltip("Controls the speed of the texture animation")]
        public Vector2 offsetSpeed;

        [Tooltip("Force to apply to object hit")]
        [Foldout("Hose Properties", false)]
        public float sprayForce = 25f;
        [Tooltip("Radius to apply explosion force")]
        [Foldout("Hose Properties", false)]
        public float sprayRadiusForce = 2f;
        [Tooltip("Up value to apply for explosion force")]
        [Foldout("Hose Properties", false)]
        public float sprayExplodeUpForce = 50f;
        [Tooltip("Force to apply to knockback character")]
        [Foldout("Hose Properties", false)]
        public float knockbackForce = 40f;
        [Tooltip("Max spray speed for ragdolling")]
        [Foldout("Hose Properties", false)]
        public float knockbackLimit = 10f;

        /// <summary>
        /// Holds the nozzle and end points; the array is reused every frame instead of being
        /// rebuilt.
        /// </summary>
        Vector3[] linePositions = new Vector3[2];

        LineRenderer lineRenderer;
        RaycastHit raycastHit;
        CharacterCollider characterCol;
        Collider[] hitColliders;

        Vector2 curMaterialOffset = Vector2.zero;
        Material lineRendererMaterial;

        /// <summary>
        /// Marks that the line has been set up for the current use; ExitBeingUsedState resets it.
        /// </summary>
        bool spraying;

        protected override void Start()
        {
            base.Start();

            lineRenderer = GetComponent<LineRenderer>();
            // Renderer.material returns an instance owned by this renderer, so the texture
            // scrolling affects only this hose.
            lineRendererMaterial = lineRenderer.material;
        }

        public override void PostStretchLateUpdate()
        {
            base.PostStretchLateUpdate();

            if (GetItemState() == ItemState.BeingUsed
                 && GetCharacter().iKController.GetRightHandWeight() >= 1f)
            {
                // On the first qualifying frame, the ray is cast before SetUpLineRenderer so the
                // line is enabled with a current end point. The ray is then cast again below.
                if (!spraying)
                {
                    spraying = true;

                    Update_RayCast();
                    SetUpLineRenderer();
                }

                Update_RayCast();
                Update_LinePositions();

                
                Update_ObjectHitAtRaycast();
                Update_StreamEffects();
            }
        }

        protected override void EnterBeingUsedState()
        {
            base.EnterBeingUsedState();

            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
        }


        protected override void UpdateBeingUsedState()
        {
            base.UpdateBeingUsedState();

            Update_LineRendererMaterial();
        }

        protected override void FixedUpdateBeingUsedState()
        {
            base.FixedUpdateBeingUsedState();

            FixedUpdate_ApplyCharacterKnockback();
        }

        protected override void ExitBeingUsedState()
        {
            base.ExitBeingUsedState();

            ClearLineRenderer();
            ClearStreamEffects();
            spraying = false;
        }

        /// <summary>
        /// Applies force to object being hit by raycast.
        /// </summary>
        protected virtual void Update_ObjectHitAtRaycast()
        {
            // Collects colliders within sprayRadiusForce of the end point, on the same layers the
            // ray uses.
            hitColliders = Physics.OverlapSphere(GetRaycastHitPos(), sprayRadiusForce, rayCastLayers);

            foreach (var hitCol in hitColliders)
            {
                var rb = hitCol.attachedRigidbody;
                if (rb != null)
                {
                    // Bodies already moving at 20 or more are not pushed. The push is scaled by
                    // inverse mass clamped to 0.1–1: mass 0.5 gives 1, mass 4 gives 0.25, and mass
                    // 20 gives 0.1, times sprayForce.
                    if (rb.velocity.magnitude < 20f)
                    {
                        rb.AddForce(sprayForce * (hitCol.bounds.center - GetRaycastHitPos()).normalized * Mathf.Clamp((1f / rb.mass), 0.1f, 1f), ForceMode.VelocityChange);
                    }
                }

                // Checks the ray's own hit collider rather than hitCol, so the result is the same
                // on every pass of the loop.
                characterCol = raycastHit.collider ? raycastHit.collider.GetComponent<CharacterCollider>() : null;
                if (characterCol)
                {
                    // If the ray struck the holder, the method returns, and the remaining
                    // overlapped colliders get no push.
                    if (characterCol.GetCharacter() == GetCharacter())
                    {
                        return;
                    }

                    // Ragdoll player
                    characterCol.GetCharacter().ragdoll.Play(3f);
                    characterCol = null;

                    // After the ragdoll call, the same body gets a second push of the full
                    // sprayForce without mass scaling, again only below a speed of 20.
                    if (rb)
                    {
                        if (rb.velocity.magnitude < 20f)
                        {
                            rb.AddForce(sprayForce * (hitCol.bounds.center - GetRaycastHitPos()).normalized, ForceMode.VelocityChange);
                        }
                    }
                }
            }
        }

        private void SetUpLineRenderer()
        {
            lineRenderer.positionCount = 2;
            Update_LinePositions();
            lineRenderer.enabled = true;
        }

        private void Update_LinePositions()
        {
            linePositions[0] = nozzlePos.position;
            linePositions[1] = GetRaycastHitPos();
            lineRenderer.SetPositions(linePositions);
        }

        private void ClearLineRenderer()
        {
            lineRenderer.enabled = false;
        }

        private void Update_RayCast()
        {
            // The holder's ragdoll colliders are switched off for the cast so the ray is not
            // stopped by the holder's own body, then switched back on.
            GetCharacter().ragdoll.SetRagdollCollidersActive(false);
            Physics.Raycast(
                myCharacter.cameras.GetCurrentPosition(),
                myCharacter.cameras.GetForwardVector(),
                out raycastHit,
                maxRange,
                rayCastLayers);
            GetCharacter().ragdoll.SetRagdollCollidersActive(true);
        }

        private Vector3 GetRaycastHitPos()
        {
            if (raycastHit.collider != null)
            {
                return raycastHit.point;
            }

            // With no hit, the end point lies maxRange along the nozzle's forward, even though the
            // ray itself followed the camera's forward.
            return nozzlePos.position + nozzlePos.forward * maxRange;
        }

        private Rigidbody GetRaycastHitRigidbody()
        {
            return raycastHit.rigidbody;
        }

        private void Update_LineRendererMaterial()
        {
            // The offset grows by offsetSpeed per second; for example, (0, 2) moves both textures
            // two units per second.
            curMaterialOffset += (offsetSpeed * Time.deltaTime);

            lineRendererMaterial.SetTextureOffset("_MainTex", curMaterialOffset);
            lineRendererMaterial.SetTextureOffset("_DetailAlbedoMap", curMaterialOffset);
        }

        private void Update_StreamEffects()
        {
            if (lineStartEffect)
            {
                // The effects are moved to the current line ends every frame, then advanced by
                // this frame's time.
                lineStartEffect.transform.position = nozzlePos.position;
                lineStartEffect.Play();
                lineStartEffect.Simulate(Time.deltaTime, true);
            }
            if (lineEndEffect)
            {
                lineEndEffect.transform.position = GetRaycastHitPos();
                lineEndEffect.Play();
                lineEndEffect.Simulate(Time.deltaTime, true);
            }
        }

        private void ClearStreamEffects()
        {
            if (lineStartEffect)
            {
                lineStartEffect.Clear();
                lineStartEffect.Stop();
            }
            if (lineEndEffect)
            {
                lineEndEffect.Clear();
                lineEndEffect.Stop();
            }
        }

        private void FixedUpdate_ApplyCharacterKnockback()
        {
            // Recoil: a ragdolling holder gets acceleration on the ragdoll, and otherwise an
            // impulse on its main rigidbody. Either push happens only below knockbackLimit, and at
            // one tenth strength when the holder is not grounded; for example, 40 becomes 4.
            if (GetCharacter().ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
            {
                // Ragdoll player
                if (GetCharacter().bodyParts.ragdollRoot.velocity.magnitude < knockbackLimit)
                {
                    // The push points against the nozzle's forward. This branch passes 0.25 of the
                    // forward's y to RemoveY, while the standing branch passes 0.05.
                    GetCharacter().ragdoll.AddForceAcceleration(
                        -(nozzlePos.forward.RemoveY(nozzlePos.forward.y * 0.25f).normalized) * knockbackForce
                        * (((GetCharacter().movement.IsGrounded()) ? 1f : 0.1f)));
                }
            }
            else
            {
                if (GetCharacter().GetRigidbody().velocity.magnitude < knockbackLimit)
                {
                    GetCharacter().GetRigidbody().AddForce(
                        -(nozzlePos.forward.RemoveY(nozzlePos.forward.y * 0.05f).normalized) * knockbackForce
                        * (((GetCharacter().movement.IsGrounded()) ? 1f : 0.1f)),
                        ForceMode.Impulse);
                }
            }
        }
    }
}
