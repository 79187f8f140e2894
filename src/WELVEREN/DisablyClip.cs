/*
 * Clip fired from a BabyDisably that sticks where it lands and keeps a cord stretched back to its
 * launcher. ActivateClip turns the shooting state, physics and colliders on or off. While the clip
 * is shooting, CollisionAction runs only on the client that owns myDisably: it places the clip at
 * the hit and broadcasts the attachment with the Splat or SplatItem RPC. LateUpdate stretches the
 * cord toward target every frame. ResetToLocal hands the clip to a launcher and restores the poses
 * recorded in Start.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

namespace WELVEREN
{
    public class DisablyClip : Shard
    {
        public ParticleSystem shock;
        public float shockTime;
        public Transform cordEnd;
        public Transform target;
        public Transform end;
        public Transform scaleThis;
        public Transform lookAt;
        public BabyDisably myDisably;

        /// <summary>
        /// clipStart, cordStart and their rotations are local poses captured in Start, and
        /// ResetToLocal writes them back as local values.
        /// </summary>
        private Vector3 clipStart;
        private Vector3 cordStart;
        private Quaternion clipStartRot;
        private Quaternion cordStartRot;
        private bool isShooting;
        /// <summary>
        /// Handle of a running Zap coroutine. While it is non-null, IsDetectableByCharacter hides
        /// the clip; Zap sets it back to null when it finishes.
        /// </summary>
        private Coroutine zapping;

        private string reload = "reload";
        private string eat = "eat";




        /// <summary>
        /// Colliders start off so the stowed clip cannot collide; ActivateClip(true) turns them on
        /// when the clip is fired.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            colliders.Deactivate();
            dadUsable = true;
        }

        protected override void Start()
        {
            base.Start();
            clipStart = transform.localPosition;
            clipStartRot = transform.localRotation;

            cordStart = cordEnd.transform.localPosition;
            cordStartRot = cordEnd.transform.localRotation;
        }

        /// <summary>
        /// Runs in LateUpdate so the cord follows the positions the clip and target reached this
        /// frame. The cord scale is 0.9 times the distance, so a target 2 units away gives a
        /// uniform scale of 1.8.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();

            lookAt.LookAt(target);

            lookAt.transform.rotation *= Quaternion.Euler(90, 0, 0);

            float dist = Vector3.Distance(scaleThis.position, target.position) * 0.9f;
            scaleThis.localScale = new Vector3(dist, dist, dist);
            end.position = target.position;
        }

        #region PublicFunctions
        /// <summary>
        /// An inactive clip is made kinematic so physics leaves it alone. isShooting gates both
        /// CollisionAction and detection.
        /// </summary>
        public void ActivateClip(bool state)
        {
            gameObject.SetActive(state);
            GetRigidbody().isKinematic = !state;
            if (state)
            {
                colliders.Activate();
            }
            else
            {
                colliders.Deactivate();
            }

            isShooting = state;
        }

        /// <summary>
        /// A character holding a BabyDisably sends the interact RPC with its view ID. Anyone else
        /// takes the base path with held forced to false.
        /// </summary>
        public override void InteractButtonDown(Character c, bool held = false)
        {
            if (c.inventory.curItem && c.inventory.curItem is BabyDisably)
            {
                InteractRPC(c.phoView.ViewID);
            }
            else
            {
                base.InteractButtonDown(c, false);
            }

        }

        /// <summary>
        /// Order matters here: the BabyDisably check runs last, so a holder of one always sees
        /// "reload", even a Baby who would otherwise see "eat".
        /// </summary>
        public override void Detected(Character c)
        {
            if (c.characterType == CharacterType.Baby)
            {
                SetUIInfo(eat, 0);
            }
            else
            {
                SetUIInfo(reload, 0);
            }

            if ((c.inventory.curItem && c.inventory.curItem is BabyDisably))
            {
                SetUIInfo(reload, 0);
            }

            base.Detected(c);
        }

        /// <summary>
        /// Non-Daddy characters can detect the clip when the base check passes and it is neither
        /// shooting nor zapping. A Daddy can detect it only while holding a BabyDisably, and that
        /// check also sets dadUsable to true.
        /// </summary>
        public override bool IsDetectableByCharacter(Character detector)
        {
            if (detector.characterType != CharacterType.Daddy)
            {
                return base.IsDetectableByCharacter(detector) && !isShooting && zapping == null;
            }

            if (detector.inventory.curItem && detector.inventory.curItem is BabyDisably)
            {
                dadUsable = true;
                return base.IsDetectableByCharacter(detector) && !isShooting && zapping == null;
            }

            return false;
        }

        /// <summary>
        /// While a BabyDisably is held, interaction does nothing here, because InteractButtonDown
        /// has already sent the RPC. Otherwise the clip is made kinematic before the base
        /// interaction runs.
        /// </summary>
        public override void Interact(Character interactor)
        {
            if (interactor.inventory.curItem != null && interactor.inventory.curItem as BabyDisably)
            {
                return;
            }
            SetKinematic(true);
            base.Interact(interactor);
        }

        /// <summary>
        /// Plays the shock for shockTime seconds. It then moves the clip under the room and the
        /// cord end under the visual joints root, and gives the clip back to physics. Clearing
        /// zapping last keeps the clip undetectable until all of this is done.
        /// </summary>
        IEnumerator Zap()
        {
            shock.Play();
            yield return new WaitForSeconds(shockTime);
            shock.Stop();
            SetRoomAsParent();
            cordEnd.transform.parent = HierarchyManager.VisualJoints;
            colliders.Activate();
            GetRigidbody().isKinematic = false;
            zapping = null;
        }

        public override void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal)
        {
            if (!isShooting)
                return;
            base.CollisionAction(col, hitPoint, normal);

            // Only the owner of the launcher resolves the hit, and the other clients place the
            // clip through the RPCs sent below.
            if (myDisably.phoView.IsMine)
            {
                transform.position = hitPoint;
                // The previous local roll is saved before the clip is turned to face along the
                // surface normal, then applied again so the clip keeps its twist around that axis.
                Quaternion rot = transform.localRotation;
                transform.rotation = Quaternion.LookRotation(normal);
                transform.localRotation *= Quaternion.Euler(0, 0, rot.eulerAngles.z);

                CharacterCollider charCol = col.GetComponent<CharacterCollider>();
                if (charCol)
                {
                    if (myDisably.GetCharacter() == charCol.GetCharacter())
                    {
                        return;
                    }

                    // Index of the struck collider within the character's part colliders;
                    // Array.IndexOf gives -1 when it is absent.
                    int partId = System.Array.IndexOf(charCol.GetCharacter().bodyParts.partColliders, charCol);

                    // The clip is parented before the RPC, so the localPosition and localRotation
                    // it sends are relative to the struck body part.
                    transform.SetParent(charCol.transform);

                    phoView.RPC("Splat", RpcTarget.All, charCol.GetCharacter().phoView.ViewID, partId, transform.localPosition, transform.localRotation);
                }
                else if (col.gameObject.tag == StaticStrings.OBJECTTAG)
                {
                    Item item = col.GetComponentInParent<Item>();
                    if (item)
                    {
                        transform.SetParent(item.transform);


                        phoView.RPC("SplatItem", RpcTarget.All, item.phoView.ViewID, item.myId,  transform.localPosition, transform.localRotation);
                    }
                    else
                    {
                        PhotonView itemView = col.GetComponentInParent<PhotonView>();

                        // A hit on the shooter's own character returns with the clip already moved
                        // to the hit point, but it is neither parented nor broadcast.
                        if (myDisably.GetCharacter() != null && itemView == myDisably.GetCharacter().phoView)
                        {
                            return;
                        }

                        if (itemView)
                        {
                            transform.SetParent(itemView.transform);
                            phoView.RPC("Splat", RpcTarget.All, itemView.ViewID, -1, transform.localPosition, transform.localRotation);

                        }
                        else
                        {
                            // With no view found, -1 is sent for both ids and the pose is relative
                            // to the clip's current parent.
                            phoView.RPC("Splat", RpcTarget.All, -1, -1, transform.localPosition, transform.localRotation);
                        }
                    }

                }
                else
                {
                    PhotonView itemView = col.GetComponentInParent<PhotonView>();

                    if (myDisably.GetCharacter() != null && itemView == myDisably.GetCharacter().phoView)
                    {
                        return;
                    }

                    if (itemView)
                    {
                        transform.SetParent(itemView.transform);
                        phoView.RPC("Splat", RpcTarget.All, itemView.ViewID, -1, transform.localPosition, transform.localRotation);

                    }
                    else
                    {
                        phoView.RPC("Splat", RpcTarget.All, -1, -1, transform.localPosition, transform.localRotation);
                    }
                }

            }
        }

        /// <summary>
        /// Sets the new owning launcher, puts the cord end back under it, and restores the clip and
        /// cord to the local poses recorded in Start.
        /// </summary>
        public void ResetToLocal(BabyDisably newDisably)
        {
            myDisably = newDisably;
            cordEnd.transform.parent = myDisably.transform;
            transform.localPosition = clipStart;
            transform.localRotation = clipStartRot;

            cordEnd.transform.localPosition = cordStart;
            cordEnd.transform.localRotation = cordStartRot;
        }
        #endregion
    }
}
