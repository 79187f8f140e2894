/*
 * Synchronizes an object's transform over Photon. The owner or controller writes position and
 * rotation into the stream and runs physics normally. Every other client reads those values into
 * network targets and eases the transform toward them with the rigidbody kept kinematic. With
 * ForceKinematicInMenu set, the body is frozen whenever no GameMode exists. When the object hits
 * the local player's character, this client requests its PhotonView and turns physics back on.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class GenericNetworkLerp : WELVERENObject, IPunObservable
    {
        // Most synchronization is done in interpolation, but we can synchronize our parent as well.

        [Foldout("Optional", false)]
        [SerializeField]
        private bool ForceKinematicInMenu;

        // Basic sync variables
        [SerializeField]
        private bool SyncPosition = true;
        [SerializeField]
        private bool SyncRotation = true;

        // Lerping variables
        [SerializeField]
        private float PositionLerpSpeed = 4f;
        [SerializeField]
        private float RotationLerpSpeed = 12f;

        private Vector3 networkPosition;
        private Quaternion networkRotation;

        /// <summary>
        /// Mirrors rb.isKinematic, so the rigidbody flag is written only when the requested state
        /// actually changes.
        /// </summary>
        private bool cachedState;

        private bool hasRigidbody;

        private Character lastCharacterHit;

        protected override void Awake()
        {
            base.Awake();

            networkPosition = transform.position;
            networkRotation = transform.rotation;

            // Falls back to components on this GameObject when the base Awake left them unset.
            if (rb == null)
                rb = GetComponent<Rigidbody>();
            if (phoView == null)
                phoView = GetComponent<PhotonView>();

            hasRigidbody = rb != null;

            // Outside a game, with no GameMode instance, the body can be frozen from the start.
            if (ForceKinematicInMenu && GameMode.instance == null)
                SetKinematic(true);

            // Read after the optional freeze, so the cache starts equal to the body's real flag.
            if (hasRigidbody)
                cachedState = rb.isKinematic;
        }

        private void Update()
        {
            if (ForceKinematicInMenu && GameMode.instance == null)
            {
                SetKinematic(true);
            }
            else
            {
                bool isOwner = phoView.IsMine;
                bool isController = phoView.Controller == PhotonNetwork.LocalPlayer;

                // Remote copy: physics is frozen and the transform eases toward the last received
                // values. At 60 fps with a speed of 4, each frame closes about 0.0167 × 4 ≈ 6.7%
                // of the remaining gap; rotation at 12 closes about 20%.
                if (!isOwner && !isController)
                {
                    SetKinematic(true);
                    if (SyncPosition)
                        transform.position = Vector3.Lerp(transform.position, networkPosition, Time.deltaTime * PositionLerpSpeed);
                    if (SyncRotation)
                        transform.rotation = Quaternion.Lerp(transform.rotation, networkRotation, Time.deltaTime * RotationLerpSpeed);
                }
                else if (isOwner || isController)
                {
                    // The owner or controller simulates physics itself and is the source the
                    // others follow.
                    SetKinematic(false);
                }
            }
        }

        public override void SetKinematic(bool state)
        {
            base.SetKinematic(state);

            if (!hasRigidbody)
                return;

            // Skips the write when the requested state is already cached.
            if (state != cachedState)
            {
                cachedState = state;
                rb.isKinematic = state;
            }
        }

        protected override void WriteStream(PhotonStream stream)
        {
            // Values are written as base data, then position, then rotation. ReadStream consumes
            // them in the same order, so both ends need the same SyncPosition and SyncRotation
            // settings.
            base.WriteStream(stream);
            if (SyncPosition)
                stream.SendNext(transform.position);
            if (SyncRotation)
                stream.SendNext(transform.rotation);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            if (SyncPosition)
                networkPosition = (Vector3)stream.ReceiveNext();
            if (SyncRotation)
                networkRotation = (Quaternion)stream.ReceiveNext();
        }

        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);
            CheckCharacterHit(col);
        }

        protected void CheckCharacterHit(Collision col)
        {
            // Tests the root of the hit object, so a collision with any child collider of a
            // character counts.
            if (col.transform.root.CompareTag(StaticStrings.CHARACTERTAG))
            {
                // Keep small object intact on whom they've last hit play keep away...
                lastCharacterHit = col.transform.root.GetComponent<Character>();
                // Only a hit on the local player's own character takes over the view. The cache is
                // set together with the body so later SetKinematic calls compare against the new
                // state.
                if (lastCharacterHit != null && lastCharacterHit.phoView.IsMine)
                {
                    RequestPhotonView();
                    rb.isKinematic = false;
                    cachedState = false;
                }
            }
        }
    }
}
