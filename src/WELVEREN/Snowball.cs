/*
 * Snowball that grows as it rolls outdoors, sticks to other snowballs, and breaks on hard in-air
 * hits. ItemUpdate adds to scaleFactor depending on speed, then derives mass and uniform scale
 * from it. It also removes usability for babies and then daddies as the ball grows. An in-air ball
 * that stays near level long enough returns to Detectable. The owner streams the scale, and
 * receivers copy it back into scaleFactor.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Snowball : Edible
    {
        [Foldout("Snowball Properties", false)]
        public float growSpeedSlow = 0.5f;
        [Foldout("Snowball Properties", false)]
        public float growSpeedFast = 0.8f;

        [Foldout("Snowball Properties", false), SerializeField]
        public Buff onBreakBuff;
        [Foldout("Snowball Properties", false), SerializeField]
        public bool isYellow;
        [Foldout("Snowball Properties", false), SerializeField]
        public float timer = 0f;

        /// <summary>
        /// The single source of the uniform scale; ItemUpdate rebuilds localScale from it every
        /// frame.
        /// </summary>
        private float scaleFactor = 1f;
        private bool isFrozen;

        public bool IsFrozen { get => isFrozen; }
        protected override void Start()
        {
            base.Start();
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();

            // At scale 4 babies can no longer use the ball, and at 8 daddies cannot; nothing here
            // sets these back to true.
            if (gameObject.transform.localScale.x >= 4)
            {
                babyUsable = false;
            }
            if (gameObject.transform.localScale.x >= 8)
            {

                dadUsable = false;
            }


            if (CurrentRoom.Type == Room.RoomType.Outdoor)
            {
                if (GetItemState() == ItemState.Detectable || GetItemState() == ItemState.InAir)
                {

                    // Slow growth needs total speed under 4 but horizontal speed over 1. At
                    // growSpeedSlow 0.5, one second of this adds 0.5 to scaleFactor.
                    if (GetRigidbody().velocity.magnitude < 4f)
                    {

                        //Only grow when moving
                        if (GetRigidbody().velocity.RemoveY(0f).magnitude > 1)
                        {
                            scaleFactor += Time.deltaTime * growSpeedSlow;
                        }
                    }

                    // Fast growth needs horizontal speed of at least 4 with almost no vertical
                    // motion. Total speed is then at least 4, so the slow and fast branches never
                    // both apply in one frame.
                    if (GetRigidbody().velocity.RemoveY(0f).magnitude >= 4 && Mathf.Abs(GetRigidbody().velocity.y) < 0.5f)
                    {
                        scaleFactor += Time.deltaTime * growSpeedFast;
                    }
                }
            }

            if (GetItemState() == ItemState.InAir)
            {
                // The timer adds up only near-level frames and is not reset by vertical motion.
                // Three seconds of them in total return the ball to Detectable.
                if (Mathf.Abs(GetRigidbody().velocity.y) < 0.5f)
                {
                    timer += Time.deltaTime;
                }

                if (timer > 3)
                {
                    EnterItemState(ItemState.Detectable);
                    timer = 0;
                }
            }

            // Mass uses the scale from before this frame's rebuild, so it is about scaleFactor
            // squared; scaleFactor 2 gives a mass near 4.
            GetRigidbody().mass = scaleFactor * gameObject.transform.localScale.x;

            // The scale is rebuilt from scaleFactor every frame, and a scale received from the
            // network also sets scaleFactor.
            transform.localScale = Vector3.one * scaleFactor;
        }

        public void FreezeSnowball(Collision col)
        {
            // Freezing only happens while the ball is being dropped, thrown, moved, or is in the
            // air.
            if (GetItemState() == ItemState.BeingDropped || GetItemState() == ItemState.BeingThrown || GetItemState() == ItemState.InAir || GetItemState() == ItemState.BeingMoved)
            {
                Snowball otherSnowball = col.collider.attachedRigidbody?.GetComponent<Snowball>();

                if (otherSnowball == null)
                    return;



                // Sticks when the other ball is lying detectable or already frozen. Both become
                // kinematic and undetectable, but only this ball is marked frozen.
                if (otherSnowball.isDetectable || otherSnowball.IsFrozen)
                {
                    rb.isKinematic = true;
                    isDetectable = false;

                    otherSnowball.GetRigidbody().isKinematic = true;
                    otherSnowball.isDetectable = false;
                    isFrozen = true;

                    if (GetCharacter())
                    {
                        // A holder that was dropping or moving the ball lets go of it, on the
                        // client that owns that character.
                        if (GetItemState() == ItemState.BeingDropped || GetItemState() == ItemState.BeingMoved)
                        {
                            if (GetCharacter().phoView.IsMine)
                            {
                                Drop();
                            }
                        }
                    }
                }



            }
        }

        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);
            FreezeSnowball(col);
        }

        protected override void SetThrowPower()
        {
            // Snowballs are thrown with twice the character's throw power.
            throwPower = myCharacter.detection.throwPower * 2f;
        }

        public override void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal, Collision collision = null)
        {
            // Breaks only while in the air, on a call without collision data or on an impact
            // faster than 3.
            if (GetItemState() == ItemState.InAir && (collision == null || (collision != null && collision.relativeVelocity.magnitude > 3f)))
            {
                CharacterCollider cc = col.gameObject.GetComponent<CharacterCollider>();
                if (cc)
                {
                    cc.GetCharacter().buffManager.Buff(onBreakBuff, buffDuration);

                    if (isYellow)
                    {
                        cc.GetCharacter().ChangeSickness(50f);

                    }

                    cc.GetCharacter().phoView.RPC("Tripped", RpcTarget.All);
                }

                //play effects
                breakEffect.gameObject.transform.parent = HierarchyManager.BrokenObjects;
                breakEffect.Play();
                Disable(false);
                gameObject.SetActive(false);
			}
        }

        protected override void UpdateDetectableState(bool isMine)
        {
            base.UpdateDetectableState(isMine);
            enabled = true;
            // High drag while detectable keeps a resting ball from rolling freely;
            // ExitDetectableState restores the low values.
            GetRigidbody().angularDrag = 5.0f;
            GetRigidbody().drag = 5.0f;
        }

        protected override void ExitDetectableState()
        {
            base.ExitDetectableState();
            GetRigidbody().angularDrag = 0.05f;
            GetRigidbody().drag = 0.0f;
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            stream.SendNext(transform.localScale);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            transform.localScale = (Vector3)stream.ReceiveNext();
            scaleFactor = transform.localScale.x;
        }
    }
}
