/*
 * A carryable vent cover that can be locked in place or shut off entirely. At start, if any
 * connected room is disabled, the cover is frozen, hidden from detection and ignores suck zones.
 * When a ragdoll or character hits it, its hold joint is destroyed and it is pushed away from
 * whatever hit it. While the hold joint exists, every item update keeps the cover kinematic.
 * Picking it up or moving it while it is still joined to its vent reactivates the vent's
 * colliders, releases the constraints and clears the vent's link to the cover.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Homebrew;

namespace WELVEREN
{
    public class AirVentCover : Edible, DoorInterface
    {
        public enum LockState { None, Locked, Disabled }

        [SerializeField] private Room[] connectedRooms;

        [Foldout("AirVentCover Properties", false)]
        public AirVent airVent;
        public LockState lockState;
        private bool noSuckAllowed;

        protected override void Start()
        {
            base.Start();

            // Stops at the first connected room in the Disabled state, since one is enough. An
            // empty array leaves the cover enabled.
            for (int i = 0; i < connectedRooms.Length; i++)
            {
                if (connectedRooms[i]._RoomState == Room.RoomState.Disabled)
                {
                    Disable();
                    return;
                }
            }
        }

        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);
            if (col.gameObject.layer == Ragdoll.RAGDOLL_LAYER || col.gameObject.CompareTag(WELVEREN.Character.CHARACTER_TAG))
            {
                Destroy(holdJoint);
                Rigidbody.isKinematic = false;
                // The force is the unnormalised vector from the hitter to the cover, so its size
                // equals their distance. For example, cover (0,1,0) minus hitter (0,0,0) gives
                // (0,1,0).
                Rigidbody.AddForce(transform.position - col.transform.position);
                Debug.LogError("BREAKING VENT");
            }
        }

        public bool Open()
        {
            // True whenever lastCharacter is set, whatever lockState holds.
            return lastCharacter != null;
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            if (lockState == LockState.Disabled) { return false; }
            return base.IsDetectableByCharacter(detector);
        }

        void Disable()
        {
            lockState = LockState.Disabled;
            // FreezeAll stops physics from moving the cover. noSuckAllowed makes SetSuckZone
            // ignore every suck zone from then on.
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            noSuckAllowed = true;
        }

        public override void SetSuckZone(SuckZone newSuckZone)
        {
            if (noSuckAllowed)
                return;
            else
                base.SetSuckZone(newSuckZone);
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();

            // Reasserted every update, so the cover can only stay dynamic once the hold joint is
            // gone.
            if (holdJoint)
            {
                GetRigidbody().isKinematic = true;
            }
        }

        protected override void EnterHeldState()
        {
            // Runs only while the cover is still joined and linked to a vent. It gives the vent
            // its colliders back and detaches the cover before the base state change.
            if (holdJoint && airVent)
            {
                airVent.colliders.Activate();
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                airVent.airVentCover = null;
            }

            base.EnterHeldState();
        }

        public override void Interact(Character interactor)
        {
            // A baby is blocked whenever lockState is Locked or Disabled. Other character types
            // always reach the base interaction.
            if (interactor.characterType == CharacterType.Baby && lockState != LockState.None)
            {
                return;
            }

            base.Interact(interactor);
        }

        protected override void EnterBeingMovedState()
        {
            if (holdJoint && airVent)
            {
                airVent.colliders.Activate();
                airVent.airVentCover = null;
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            }

            base.EnterBeingMovedState();
        }
    }
}
