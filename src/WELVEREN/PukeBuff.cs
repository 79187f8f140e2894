/*
 * Makes a character spray puke as a scrolling line from the mouth to where a ray lands, and
 * affects whatever is near that end point. Apply hooks the line to the mouth, starts both particle
 * effects, the animation and the sounds, and scores 250 points. Each frame casts the ray first,
 * then uses that hit to place the line and particles and to push bodies, ragdoll other characters,
 * break items and notify Pukeable objects nearby. Removal hides the line, stops particles and
 * sounds and clears the expression.
 */
using UnityEngine;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    public class PukeBuff : Buff
    {
        public string pukeString = "Puking";
        private int PukePoints = 250;

        string pukeEffectSoundBaby = "Baby_Puke_Loop_Start";
        string pukeEffectSoundDaddy = "Daddy_Puke_Loop_Start";
        
        string stopPukeEffectSoundBaby = "Baby_Puke_Loop_Stop";
        string stopPukeEffectSoundDaddy = "Daddy_Puke_Loop_Stop";
        

        string pukeImpactEffect = "Puke_Impact_Start";
        string pukeStopImpactEffect = "Puke_Impact_Stop";

        
        [Homebrew.Foldout("Puke Properties", false)]
        [Tooltip("Max length for the line")]
        public float maxRange = 100;
        [Homebrew.Foldout("Puke Properties", false)]
        [Tooltip("Effect played at the start of the line")]
        public ParticleSystem lineStartEffect;
        [Homebrew.Foldout("Puke Properties", false)]
        [Tooltip("Effect played at the end of the line")]
        public ParticleSystem lineEndEffect;
        [Homebrew.Foldout("Puke Properties", false)]
        [Tooltip("Layers this spray can hit")]
        public LayerMask rayCastLayers;

        [Homebrew.Foldout("Puke Properties", false)]
        [Tooltip("Controls the speed of the texture animation")]
        public Vector2 offsetSpeed;
        [Homebrew.Foldout("Puke Properties", false)]
        public float sprayRadiusForce = 2;
        [Homebrew.Foldout("Puke Properties", false)]
        public float sprayForce = 25;
        [Homebrew.Foldout("Puke Properties", false)]
        public LineRenderer lineRenderer;
        
        /// <summary>
        /// Reused every frame for the line's two points: the mouth and the end point.
        /// </summary>
        Vector3[] linePositions = new Vector3[2];
        Transform startPos;
        RaycastHit raycastHit;
        public BabyCar babyCar;
        [Homebrew.Foldout("Puke Properties", false)]
        public Vector3 startParticleOffset;
        [Homebrew.Foldout("Puke Properties", false)]
        public PukeType Type;

        Material lineRendererMaterial;
        Vector2 curMaterialOffset = Vector2.zero;
        
        public enum PukeType
        {
            Brown,
            Clear,
            Green,
            Other
        }

        Collider[] hitColliders;
        CharacterCollider characterCol;

        const string DrinkingAchIden = "Riding Dirty";
        protected override void ApplyBuff()
        {
            base.ApplyBuff();

            // Puking while in a vehicle that has a BabyCar component unlocks the achievement for
            // the linked party member.
            if(toBuff.myVehicle && toBuff.myVehicle.GetComponent<BabyCar>() != null)
            {
                WELVERENAchievementManager.UnlockAchievement(toBuff.LinkedPartyMember, DrinkingAchIden);
            }

            SetUpLineRenderer();
            PlayParticles();
            
            toBuff.animController.SetTrigger("Puking");
            GameMode.ScorePointPartyPoints(toBuff, PukePoints, pukeString);

            SoundManager.PlaySound(pukeImpactEffect, lineEndEffect.gameObject);

            if(toBuff.characterType == CharacterType.Baby)
            {
                toBuff.PlaySound(pukeEffectSoundBaby, false);
            }
            else
            {
                toBuff.PlaySound(pukeEffectSoundDaddy, false);
            }
        }

        protected override void DuringBuff()
        {
            base.DuringBuff();

            // The raycast must come first, because the line, particles and pushes all read this
            // frame's hit through GetRaycastHitPos.
            Update_RayCast();
            Update_LineRendererMaterial();
            Update_LinePositions();
            Update_ParticlePositions();
            Update_ObjectHitAtRaycast();
            
        }

        protected override void RemoveBuff()
        {
            base.RemoveBuff();
            toBuff.buffManager.RemoveTypeFromBuffPool(GetType());
            ClearLineRenderer();
            StopParticles();
            SoundManager.PlaySound(pukeStopImpactEffect, lineEndEffect.gameObject);
            
            if(toBuff.characterType == CharacterType.Baby)
            {
                toBuff.PlaySound(stopPukeEffectSoundBaby, false);
            }
            else
            {
                toBuff.PlaySound(stopPukeEffectSoundDaddy, false);
            }

            toBuff.animController.SetTrigger("ClearExpression");
        }
        void Update_LineRendererMaterial()
        {
            // The offset keeps growing: with offsetSpeed (0, 2) it reaches (0, 1) after half a
            // second.
            curMaterialOffset += offsetSpeed * Time.deltaTime;
            lineRendererMaterial.SetTextureOffset("_MainTex", curMaterialOffset);
            lineRendererMaterial.SetTextureOffset("_DetailAlbedoMap", curMaterialOffset);
        }

        void SetUpLineRenderer()
        {
            startPos = toBuff.bodyParts.mouthPos;
            // Reading material gives this renderer its own material instance, so scrolling its
            // offsets leaves the shared material alone.
            lineRendererMaterial= lineRenderer.material;
            lineRenderer.positionCount = 2;
            Update_LinePositions();
            lineRenderer.enabled = true;
        }
        void Update_LinePositions()
        {
            linePositions[0] = startPos.position;
            linePositions[1] = GetRaycastHitPos();
            lineRenderer.SetPositions(linePositions);
        }
        void ClearLineRenderer()
        {
            lineRenderer.enabled = false;
        }
        void Update_RayCast()
        {
            // The puker's ragdoll colliders are turned off around the cast so the ray does not
            // stop on their own body. The ray starts at the current camera position but points
            // along the mouth's negative up axis.
            toBuff.ragdoll.SetRagdollCollidersActive(false);
            Physics.Raycast(toBuff.cameras.GetCurrentPosition(), -startPos.up, out raycastHit, maxRange, (int)rayCastLayers);
            toBuff.ragdoll.SetRagdollCollidersActive(true);
        }
        void PlayParticles()
        {
            lineStartEffect.Play();
            lineEndEffect.Play();
        }
        void StopParticles()
        {
            lineStartEffect.Stop();
            lineEndEffect.Stop();
        }
        void Update_ParticlePositions()
        {
            lineStartEffect.transform.position = startPos.position;
            lineStartEffect.transform.rotation = startPos.rotation * Quaternion.Euler(startParticleOffset);
            lineEndEffect.transform.position = GetRaycastHitPos();
        }
        Vector3 GetRaycastHitPos()
        {
            // With no hit, the end point is maxRange along the mouth's negative up axis, measured
            // from the mouth rather than the camera: 100 units by default.
            if(raycastHit.collider != null)
            {
                return raycastHit.point;
            }
            return startPos.position - startPos.up * maxRange;
        }
        
        void Update_ObjectHitAtRaycast()
        {
            // Handles everything in the given layers within sprayRadiusForce (default 2) of the
            // end point, the puker's own colliders included.
            hitColliders = Physics.OverlapSphere(GetRaycastHitPos(), sprayRadiusForce, (int)rayCastLayers);
            for(int i = 0; i < hitColliders.Length; i++)
            {
                Collider col = hitColliders[i];
                Rigidbody rig = col.attachedRigidbody;
                
                if(rig != null)
                {

                    // Only bodies slower than 20 are pushed, away from the end point and scaled by
                    // 1/mass clamped to 0.1..1. With sprayForce 25, mass 4 gets a velocity change
                    // of 6.25, mass 0.5 the full 25 and mass 20 just 2.5.
                    if(rig.velocity.magnitude < 20f)
                    {
                        rig.AddForce(sprayForce * ((col.bounds.center - GetRaycastHitPos()).normalized) * Mathf.Clamp(1f/ rig.mass, .1f, 1f), ForceMode.VelocityChange);
                    }
                    
                }
            

                characterCol = col.GetComponent<CharacterCollider>();
                if(characterCol)
                {
                    // Its own colliders are skipped, so the other colliders are still handled.
                    if(characterCol.GetCharacter() == toBuff)
                    {
                        continue;
                    }

                    // Only the owning client sends the RPC, so it goes out once. It ragdolls a
                    // not-yet-ragdolled character for 3 seconds with twice the spray force.
                    if(toBuff.phoView.IsMine)
                    {
                        if(characterCol.GetCharacter().ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE)
                        characterCol.GetCharacter().phoView.RPC("RagdollForced", RpcTarget.All, 3f, sprayForce * ((col.bounds.center - GetRaycastHitPos()).normalized) * 2.0f);
                    }


                    characterCol = null;
                    // Character bodies get a second, unscaled push on top of the mass-scaled one.
                    if(rig)
                    {
                        if(rig.velocity.magnitude < 20f)
                        {
                            rig.AddForce(sprayForce * ((col.bounds.center - GetRaycastHitPos()).normalized) , ForceMode.VelocityChange);
                        }
                    }
                }


                // Items and Pukeable objects are found through the attached rigidbody, so
                // colliders without one are passed over here.
                Item item = col.attachedRigidbody?.GetComponent<Item>();
                if(item)
                {
                    item.SendBreakItem(toBuff);
                }


                Pukeable pukieable = col.attachedRigidbody?.GetComponent<Pukeable>();
                if(pukieable != null)
                {
                    pukieable.PukedOn(this);
                }
            }
        }
    }
}
