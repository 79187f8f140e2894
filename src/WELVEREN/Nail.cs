/*
 * Nail fired by the nail gun. It starts in flight, thrown, and reacts to hits according to who
 * fired it and who was hit. A Daddy's nail hitting a Baby turns around and keeps flying. A Baby's
 * nail hitting a Baby deals head or body damage over the network. Hitting a Daddy awards point
 * party points. Otherwise the nail splats into what it hit. After splatting, it stays frozen and
 * undetectable for a countdown, then becomes detectable again and is reparented to the room.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class Nail : Shard
    {
        #region Privates
        [SerializeField, Foldout("Point Party", false)]
        private int points = 25;
        [SerializeField, Foldout("Point Party", false)]
        private string pointMessage = "Nice Hit!";
        private string nailHitEvent = "Nail_Gun_Hit_Player";
        /// <summary>
        /// -1 means no countdown is running; the splat methods set it to a positive value.
        /// </summary>
        private float splatTimer = -1f;
        [SerializeField]
        private float babyHeadShotDamage = 5f;
        [SerializeField]
        private float babyBaseDamage = 2f;
        #endregion

        #region Privates Vars
        private Quaternion cachedRotation;
        private Character shooter;
        #endregion

        #region Setters
        public void SetShooterType(Character shooter)
        {
            this.shooter = shooter;
        }
        #endregion

        #region Base Methods
        protected override void Start()
        {
            base.Start();
            // A newly spawned nail is put straight into the thrown, in-air state, so its
            // collisions are handled as hits.
            EnterItemState(ItemState.InAir);
            Drop();
            dropState = DropType.Thrown;
            // The spawn rotation is kept and restored after a splat check in CollisionAction.
            cachedRotation = transform.rotation;
        }

        protected override void UpdateDetectableState(bool isMine)
        {
            base.UpdateDetectableState(isMine);
        }

        protected override void SplatCharacter(CharacterCollider ccHit, bool RPCOthers, Vector3 localPosition, Quaternion localRotation, bool usePositions = false)
        {
            // The rotation is saved and restored around the base splat, so the nail keeps its
            // flight orientation after sticking. A character splat frees it after 5 seconds.
            Quaternion rotation = transform.rotation;
            PlaySound(nailHitEvent);
            base.SplatCharacter(ccHit, RPCOthers, localPosition, localRotation, usePositions);
            transform.rotation = rotation;
            splatTimer = 5f;
        }

        protected override void SplatPhotonObject(PhotonView photonObjectHit, bool RPCOthers, Vector3 localPosition, Quaternion localRotation, bool usePositions = false)
        {
            Quaternion rotation = transform.rotation;
            base.SplatPhotonObject(photonObjectHit, RPCOthers, localPosition, localRotation, usePositions);
            transform.rotation = rotation;
            splatTimer = 5f;
        }

        protected override void SplatWorld(bool RPCOthers, Vector3 position, Quaternion rotation)
        {
            Quaternion curRotation = transform.rotation;
            base.SplatWorld(RPCOthers, position, rotation);
            transform.rotation = curRotation;
            // World splats use 1000000 seconds, so in practice such a nail stays stuck.
            splatTimer = 1000000f;
        }

        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();
            // While the countdown runs, colliders stay off and the nail stays kinematic each
            // frame; once it drops below zero, the nail becomes detectable.
            if (splatTimer > 0)
            {
                colliders.Deactivate();
                SetKinematic(true);
                splatTimer -= Time.deltaTime;
                if (splatTimer < 0)
                {
                    SetStateDetectable();
                }
            }
        }

        protected override void EnterDetectableState()
        {
            base.EnterDetectableState();
            // Reparenting to the room detaches a nail that was stuck to a character or object.
            SetRoomAsParent();
        }

        public override void SetLayers(int layer)
        {
            base.SetLayers(layer);
        }

        public override void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal)
        {
            CharacterCollider cc = col.GetComponent<CharacterCollider>();
            // The shooter's own colliders are ignored completely.
            if (shooter && cc && cc.GetCharacter() == shooter) return;

            base.CollisionAction(col, hitPoint, normal);
            // If the base handling has taken the nail out of the air, no hit rules apply.
            if (GetItemState() != ItemState.InAir) return;

            if (shooter)
            {
                // A Daddy's nail hitting a Baby goes back in flight, rotated 180 degrees about its
                // local Y axis, and is not splatted.
                if (cc && cc.GetCharacter().characterType == CharacterType.Baby && shooter.characterType == CharacterType.Daddy)
                {
                    EnterItemState(ItemState.InAir);
                    Drop();
                    dropState = DropType.Thrown;
                    transform.Rotate(new Vector3(0, 180, 0), Space.Self);
                    return;
                }
                // Damage is sent only from the shooter's own client: 5 by default for a head hit
                // and 2 for other parts.
                if (cc && cc.GetCharacter().characterType == CharacterType.Baby && shooter.characterType == CharacterType.Baby && shooter.phoView.IsMine)
                {
                    if (cc.colliderType == CharacterColliderType.Head)
                    {
                        cc.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -babyHeadShotDamage, shooter.phoView.ViewID);
                    }
                    else
                    {
                        cc.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -babyBaseDamage, shooter.phoView.ViewID);
                    }
                }
            }

            // Hitting a Daddy awards points to a Baby shooter, or to a Daddy shooter only in
            // free-for-all.
            if (cc && cc.Character.characterType == CharacterType.Daddy)
            {
                if (shooter && shooter.characterType == CharacterType.Baby)
                {
                    GameMode.ScorePointPartyPoints(shooter, points, pointMessage);
                }
                else if (GameMode.instance.Settings.Options.IsFreeForAll && shooter && shooter.characterType == CharacterType.Daddy)
                {
                    GameMode.ScorePointPartyPoints(shooter, points, pointMessage);
                }
            }

            // Nails hitting other nails never splat.
            if (col.GetComponentInParent<Nail>()) return;

            CheckSplatCollision(col, hitPoint, normal);
            transform.rotation = cachedRotation;
        }
        #endregion
    }
}
