/*
 * Drives a handheld stun gun. While the gun is in use, the owner casts a ray from the camera to
 * pick a hit point or a character body part. The bullet then travels out along a line renderer,
 * and at full extension it shocks: it drains the battery, buffs the target, shakes its ragdoll and
 * scores points. A Shoot state (None, Shooting, Retracting) shared by Fire, Update_Shooting,
 * ExitBeingUsedState and the line renderer sequences each shot, and the used state cannot end
 * until shootProgress is back at 0. Plugging into an outlet recharges the battery, pressing drop
 * switches the used-state overrides to the base eating behaviour, and WriteStream/ReadStream
 * mirror battery, shot state and target to other clients.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    [RequireComponent(typeof(Battery))]
    public class BabyDisably : Edible
    {
        /// <summary>
        /// Points for landing a hit; a Head body part scores double, 100 with this default.
        /// </summary>
        [Foldout("Point Party Points")]
        private int pointsForHit = 50;
        /// <summary>
        /// Awarded once every pointCooldown (0.5 s) while a character is held, so 5 per half second
        /// gives 10 per second with the defaults.
        /// </summary>
        [Foldout("Point Party Points")]
        private int pointsPerSecond = 5;
        [Foldout("Point Party Points")]
        private string hitMessage = "Zap!";
        [Foldout("Point Party Points")]
        private string tickMessage = "Zapping";

        private string fireSound = "BabyDisably_Fire";
        private string startZapSound = "BabyDisably_ElectricLoop_Start";
        private string stopZapSound = "BabyDisably_ElectricLoop_Stop";
        private string taseStart = "BabyDisably_Taser_Start";
        private string taseStop = "BabyDisably_Taser_Stop";

        /// <summary>
        /// Tracks whether the loop start sounds have played, so start and stop sounds fire once per
        /// transition instead of every frame.
        /// </summary>
        private bool shockPlaying;

        /// <summary>
        /// Current shot phase: None until Fire, Shooting while the bullet extends or holds a
        /// target, Retracting while it returns; only ExitBeingUsedState sets it back to None.
        /// </summary>
        [Foldout("Debug")]
        [SerializeField]
        private Shoot p_shootState;

        [Foldout("Disably Properties", true)]
        [Header("Shoot Properties")]
        [SerializeField]
        private Transform shootPos;
        [SerializeField]
        private float shootRange = 15f;
        [SerializeField]
        private LayerMask shootLayer;
        /// <summary>
        /// Added once to the battery when a shot reaches full extension without a character, so a
        /// miss costs 10 power by default.
        /// </summary>
        [SerializeField]
        private float powerChangeOnMiss = -10f;
        /// <summary>
        /// Rate of shootProgress per second; at 4 the bullet reaches its target in 0.25 s and
        /// retracts in the same time.
        /// </summary>
        [SerializeField]
        private float shootSpeed = 4f;

        [Header("Effects")]
        [SerializeField]
        private Transform bullet;
        [SerializeField]
        private ParticleSystemArray shockEffect;

        [Header("Buff")]
        [SerializeField]
        private Buff disabledBuff;

        /// <summary>
        /// Fraction 0..1 of the way from muzzle to target; while above 0 the used state cannot be
        /// left.
        /// </summary>
        [Foldout("Disably Debug", true)]
        [SerializeField]
        private float shootProgress;

        /// <summary>
        /// Set together by ZapCharacter and cleared together by ClearCharacter; the collider picks
        /// the body part the bullet follows and is streamed as a body part id.
        /// </summary>
        [SerializeField]
        private Character characterImDisabling;
        [SerializeField]
        private Buff characterImDisablingBuff;
        [SerializeField]
        private CharacterCollider characterColliderHit;
        /// <summary>
        /// Non-null while plugged in; recharges the battery and pins the item to the outlet's plug
        /// target each LateUpdate.
        /// </summary>
        [SerializeField]
        private PowerOutlet_Interactable powerOutlet;

        [SerializeField]
        private Battery battery = new Battery();

        /// <summary>
        /// hitPosition is where the bullet flies when no character is held; shootStartPos is the
        /// muzzle position captured by Fire and is the origin of the outward Lerp.
        /// </summary>
        private Vector3 hitPosition, shootStartPos;
        private LineRenderer lineRenderer;
        private float pointCooldown = 0.5f;
        private float timer;

        /// <summary>
        /// Set by the drop button; while true each used-state override defers to the base class
        /// instead of shooting.
        /// </summary>
        private bool eatingTheDisably;
        
        protected override void Start()
        {
            base.Start();
            // Replaces the field's initial instance with the Battery component that
            // RequireComponent guarantees.
            lineRenderer = GetComponent<LineRenderer>();
            battery = GetComponent<Battery>();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (powerOutlet)
            {
                // Re-applied every frame so the item stays on the plug target; the negated hold
                // offset puts the hold point on that target.
                transform.parent = powerOutlet.vacuumPlugHandTarget.transform;
                SetKinematic(true);
                transform.localPosition = -base.holdPos.localPosition;
                transform.localRotation = Quaternion.identity;
            }
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();
            if (powerOutlet)
            {
                // Charges 10 power per second while plugged in.
                battery.AddPower(Time.deltaTime * 10f);
            }
        }

        protected override void EnterBeingMovedState()
        {
            // Grabbing or moving the item unplugs it first, so the outlet drops its battery
            // reference.
            SetOutlet(null);
            base.EnterBeingMovedState();
        }

        protected override void EnterHeldState()
        {
            SetOutlet(null);
            base.EnterHeldState();
        }

        protected override void EnterBeingUsedState()
        {
            // When not eating, only the right arm is raised into the shoot pose; firing waits for
            // UpdateBeingUsedState.
            if (eatingTheDisably == true)
            {
                base.EnterBeingUsedState();
                return;
            }

            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
        }

        public override void DropButtonDown()
        {
            // Set before ActionDown so any used-state override reached from it takes the eating
            // branch.
            eatingTheDisably = true;
            ActionDown();
        }

        protected override void UpdateBeingUsedState()
        {
            if(eatingTheDisably == true)
            {
                base.UpdateBeingUsedState();
                return;
            }

            // Fires once the arm is fully raised, only from None so a shot in flight or retracting
            // is not restarted, and only on the owning client; other clients fire from ReadStream.
            if(GetCharacter().iKController.GetRightHandWeight() >= 1f && p_shootState == Shoot.None && myCharacter.phoView.IsMine)
            {
                Fire();
            }

            // Runs on every client, so remote copies animate the bullet from the streamed state.
            Update_Shooting();
        }

        protected override void ExitBeingUsedState()
        {
            if (eatingTheDisably == true)
            {
                base.ExitBeingUsedState();
                return;
            }

            rightHandTarget = null;

            // Resets an active shot: the bullet returns under the item at the muzzle, effects and
            // loop sounds stop, and the target is released.
            if (p_shootState != Shoot.None)
            {
                shootProgress = 0f;
                p_shootState = Shoot.None;
                bullet.transform.parent = transform;
                bullet.transform.position = shootPos.position;
                shockEffect.Stop();
                ClearCharacter();
                shockPlaying = false;
                PlaySound(stopZapSound, false);
                PlaySound(taseStop, false);
            }
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            if (eatingTheDisably == true)
            {
                return base.ExitBeingUsedStateCondition();
            }

            // Keeps the used state until a retracting bullet is fully back at the muzzle.
            if(shootProgress > 0f)
            {
                return false;
            }

            // Then exits once the action button is released with the arm still fully raised.
            return myCharacter.controls.actionHeld == false && GetCharacter().iKController.GetRightHandWeight() >= 1f;
        }

        public override void PostStretchLateUpdate()
        {
            base.PostStretchLateUpdate();
            Update_LineRenderer();
        }

        public void SetOutlet(PowerOutlet_Interactable outlet)
        {
            // Passing the current outlet, including null twice, does nothing, so repeated unplugs
            // from state changes are harmless.
            if(outlet == powerOutlet)
            {
                return;
            }

            if(outlet == null && powerOutlet)
            {
                // Only unplugging tells the old outlet to drop its battery.
                powerOutlet.SetBatteryTo(null);
            }

            powerOutlet = outlet;

            if(outlet)
            {
                transform.parent = outlet.vacuumPlugHandTarget.transform;
            }
            else
            {
                SetRoomAsParent();
            }
        }

        private enum Shoot
        {
            None,
            Shooting,
            Retracting
        }

        private void Fire()
        {
            p_shootState = Shoot.Shooting;
            PlaySound(fireSound, false);
            shootStartPos = shootPos.position;
            bullet.transform.parent = HierarchyManager.Effects;

            // Only the owner raycasts and scores; elsewhere Fire just starts the shot, and the
            // target arrives through ReadStream.
            if (myCharacter.phoView.IsMine)
            {
                // With an empty battery the shot still starts, but no target is picked and
                // Update_Shooting takes its retract branch.
                if(battery.GetPower() <= 0f)
                {
                    return;
                }

                // Moves the shooter to IgnoreRaycast and switches off the item's colliders so the
                // camera ray cannot stop on either; the layers are restored in both branches
                // below.
                Character.colliders.SetLayers(Layers.IgnoreRaycast);
                colliders.Deactivate();

                RaycastHit hit;
                if(Physics.Raycast(GetCharacter().cameras.GetCurrentPosition(), GetCharacter().cameras.GetCurrentForwardVector(), out hit, shootRange, shootLayer))
                {
                    Character.colliders.SetLayers(Layers.Character);
                    hitPosition = hit.point;
                    CharacterCollider cc = hit.collider.GetComponent<CharacterCollider>();
                    // Only a character's Main collider counts; the zapped part is the body part
                    // closest to the hit point.
                    if (cc && cc.colliderType == CharacterColliderType.Main)
                    {
                        if(cc.Character == myCharacter)
                        {
                            return;
                        }
                        var closestBodyPart = cc.Character.bodyParts.GetClosestBodyPart(hitPosition);
                        ZapCharacter(closestBodyPart);
                        if(closestBodyPart.colliderType == CharacterColliderType.Head)
                        {
                            GameMode.ScorePointPartyPoints(myCharacter, pointsForHit * 2, "Headshot!");
                        }
                        else
                        {
                            GameMode.ScorePointPartyPoints(myCharacter, pointsForHit, hitMessage);
                        }
                    }
                }
                else
                {
                    Character.colliders.SetLayers(Layers.Character);
                    // A miss aims at the end of the ray: camera position plus 15 units forward
                    // with the default range.
                    hitPosition = GetCharacter().cameras.GetCurrentPosition() + GetCharacter().cameras.GetCurrentForwardVector() * shootRange;
                }

                colliders.Activate();
            }
        }

        /// <summary>
        /// Records the target and buffs it; on the owner it hides the reticle, plays the hit
        /// animation and turns the action prompt into Release.
        /// </summary>
        private void ZapCharacter(CharacterCollider toZap)
        {
            characterColliderHit = toZap;
            characterImDisabling = toZap.Character;
            // ReadStream calls this only when the body part changes, so the buff is not reapplied
            // on every packet.
            characterImDisablingBuff = characterImDisabling.buffManager.Buff(disabledBuff, 1f);
            AllowReticle = false;

            if(Character.phoView.IsMine)
            {
                Character.PlayerHUD.PlayHitReticleAnimation();
                SetItemControlMessages(new string[] { "Release" });
                SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction });
            }
        }

        private void ClearCharacter()
        {
            AllowReticle = true;
            characterImDisabling = null;
            characterColliderHit = null;
            characterImDisablingBuff = null;

            if(Character && Character.phoView.IsMine)
            {
                InitializeControlMessages();
            }
        }
        
        private void Update_Shooting()
        {
            if (p_shootState == Shoot.None)
                return;

            // Recomputed every frame: a held character's muscle target, so the bullet follows the
            // moving ragdoll, or otherwise the fixed hitPosition.
            Vector3 target = Vector3.zero;
            if(characterImDisabling != null)
            {
                int bodyPartId = characterImDisabling.bodyParts.GetBodyPartId(characterColliderHit);
                target = characterImDisabling.ragdoll.GetMuscleTargetFromBodyPartId(bodyPartId).transform.position;
            }
            else
            {
                target = hitPosition;
            }

            // Extends only while Shooting with power left; Retracting, or Shooting with an empty
            // battery, falls to the retract branch.
            if (p_shootState == Shoot.Shooting && battery.GetPower() > 0f)
            {
                shootProgress += Time.deltaTime * shootSpeed;
                
                bullet.transform.position = Vector3.Lerp(shootStartPos, target, shootProgress);

                // A miss is settled the first time the bullet reaches full extension: it costs
                // power, emits 10 sparks and switches to Retracting, so it happens once.
                if(characterImDisabling == null && shootProgress >= 1f)
                {
                    battery.AddPower(powerChangeOnMiss);
                    shockEffect.particles[0].Emit(10);
                    p_shootState = Shoot.Retracting;
                }
                else if(characterImDisabling != null)
                {
                    if (myCharacter.phoView.IsMine)
                    {
                        // Owner-only scoring tick every 0.5 s while a target is held.
                        timer += Time.deltaTime;
                        if (timer >= pointCooldown)
                        {
                            timer = 0f;
                            GameMode.ScorePointPartyPoints(myCharacter, pointsPerSecond, tickMessage);
                        }

                        // Pressing action while a target is held releases it and starts the
                        // retract.
                        if (myCharacter.controls.actionDown)
                        {
                            ClearCharacter();
                            p_shootState = Shoot.Retracting;
                        }
                    }
                }

                if(characterImDisabling)
                {
                    // PingPong(Time.time*10, 2) - 1 swings between -1 and 1 every 0.4 s, so the
                    // torque alternates up to 8000 around the ragdoll root's right axis and shakes
                    // the target.
                    characterImDisabling.ragdoll.AddTorque(
                        -characterImDisabling.bodyParts.ragdollRoot.transform.right * 8000f * (Mathf.PingPong(Time.time * 10f, 2f) - 1f)
                        );
                }
            }
            else
            {
                // Lerps back toward the current muzzle rather than shootStartPos, so the bullet
                // returns to the gun even after the holder moves.
                shootProgress -= Time.deltaTime * shootSpeed;

                bullet.transform.position = Vector3.Lerp(shootPos.position, target, shootProgress);
                shockEffect.Stop();
            }

            // Lets the extend and retract steps overshoot without leaving the Lerp range.
            shootProgress = Mathf.Clamp(shootProgress, 0f, 1f);

            // At full extension the shock runs: loop sounds start once, the effect plays, power
            // drains 15 per second, and a held target's buff lifetime grows by twice the elapsed
            // time.
            if(shootProgress >= 1f)
            {
                if(shockPlaying == false)
                {
                    PlaySound(startZapSound, false);
                    PlaySound(taseStart, false);
                    shockPlaying = true;
                }
                shockEffect.Play();
                battery.AddPower(-Time.deltaTime * 15f);
                if (characterImDisablingBuff)
                {
                    characterImDisablingBuff.AddToLifetime(Time.deltaTime * 2f);
                }
            }
            else
            {
                // Any drop below 1, whether from retracting or an emptied battery, stops the loop
                // sounds once.
                if (shockPlaying == true)
                {
                    shockPlaying = false;
                    PlaySound(stopZapSound, false);
                    PlaySound(taseStop, false);
                }
            }
        }

        private void Update_LineRenderer()
        {
            if (p_shootState == Shoot.None)
            {
                lineRenderer.enabled = false;
                return;
            }

            lineRenderer.enabled = true;
            lineRenderer.SetPosition(0, shootPos.position);
            lineRenderer.SetPosition(1, bullet.position);
        }

        /// <summary>
        /// Field order is the wire format and ReadStream reads it in the same order: eating flag,
        /// base data, power, shot state, target view id (-1 for none), then either a body part id
        /// or the hit position.
        /// </summary>
        protected override void WriteStream(PhotonStream stream)
        {
            stream.SendNext(eatingTheDisably);

            base.WriteStream(stream);
            stream.SendNext(battery.GetPower());
            stream.SendNext(p_shootState);
            stream.SendNext(characterImDisabling == null ? -1 : characterImDisabling.phoView.ViewID);
            if(characterImDisabling != null)
            {
                stream.SendNext(characterImDisabling.bodyParts.GetBodyPartId(characterColliderHit));
            }
            else
            {
                stream.SendNext(hitPosition);
            }
        }

        protected override void ReadStream(PhotonStream stream)
        {
            eatingTheDisably = (bool)stream.ReceiveNext();

            base.ReadStream(stream);
            float power = (float)stream.ReceiveNext();
            battery.SetPower(power);
            Shoot shootState = (Shoot)stream.ReceiveNext();
            // Fire runs only on the transition into Shooting, so a steady Shooting stream does not
            // restart the shot.
            if (shootState == Shoot.Shooting && p_shootState != shootState)
            {
                Fire();
            }
            int characterId = (int)stream.ReceiveNext();
            // Exactly one trailing value follows, chosen by the view id as in WriteStream.
            if(characterId != -1)
            {
                int bodyPartId = (int)stream.ReceiveNext();
                CharacterCollider target = PhotonView.Find(characterId).GetComponent<Character>().bodyParts.GetPartCollider(bodyPartId);
                if(target != characterColliderHit)
                {
                    ZapCharacter(target);
                }
            }
            else
            {
                // With no target, any held character is cleared and the owner's aim point is
                // taken.
                ClearCharacter();
                hitPosition = (Vector3)stream.ReceiveNext();
            }
        }

        protected override void InitializeControlMessages()
        {
            // Default prompts for the action, throw and drop buttons; ClearCharacter restores them
            // after the Release prompt.
            SetItemControlMessages(new string[]
            {
                "Shoot",
                "Throw",
                "Eat"
            });
            SetItemControls(new GameControlSprite.Control[]
            {
                GameControlSprite.Control.ObjectAction,
                GameControlSprite.Control.Throw,
                GameControlSprite.Control.Drop
            });
        }

        [PunRPC]
        public override void Ate(int characterId)
        {
            base.Ate(characterId);
            // Eating a charged gun buffs the eater with disabledBuff, passing 3 where a shot
            // passes 1.
            if (battery.HasPower)
            {
                PhotonView.Find(characterId).GetComponent<Character>().buffManager.Buff(disabledBuff, 3f);
            }
        }
    }
}
