/*
 * Bowl that animates its fish until it breaks. A live fish swims toward random points inside a
 * sphere zone and picks a new point after 5 to 15 s. A dead fish is pinned to deadPoint. BreakItem
 * sets broken, which stops this animation, hides the water, enables the box collider and hands the
 * fish to physics as a free object.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class FishBowl : Item
    {
        public FishShard fish;
        public ParticleSystem splash;
        public GameObject water;

        public float fishSpeed = 0.25f;
        public SphereCollider fishMoveZone;
        public BoxCollider boxCollider;
        public Transform deadPoint;

        private Vector3 fishPos;
        private float timer;
        private float moveTime;
        private bool broken;

        Vector3 lookDir = Vector3.zero;
        Quaternion lookRotation = Quaternion.identity;

        protected override void Awake()
        {
            base.Awake();
            fishPos = GetPointWithinBowl();
            // About one bowl in four starts with a dead fish.
            fish.SetDead(Random.value < 0.25f);
        }

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            base.BreakItem(ids);

            if (splash)
            {
                splash.Play();
            }

            water.gameObject.SetActive(false);
            fish.GetRigidbody().isKinematic = false;
            fish.colliders.SetTags(StaticStrings.OBJECTTAG);
            boxCollider.enabled = true;
            broken = true;

            fish.SetFree(true);
        }

        protected override void ItemUpdate()
        {
            if (broken)
            {
                return;
            }

            if (!fish.GetDead())
            {
                MoveFish();
            }
            else
            {
                MoveDeadFish();
            }
        }

        /// <summary>
        /// Restarts the swim timer with a new duration and returns the zone's local position plus a
        /// random offset. The offset is scaled by the zone radius and its world Y scale, so radius
        /// 0.5 at scale 2 gives offsets up to 1 unit.
        /// </summary>
        private Vector3 GetPointWithinBowl()
        {
            timer = 0;
            moveTime = Random.Range(5f, 15f);
            return fishMoveZone.transform.localPosition + Random.insideUnitSphere * fishMoveZone.radius * fishMoveZone.transform.lossyScale.y;
        }

        public void MoveFish()
        {
            fish.transform.localPosition = Vector3.MoveTowards(fish.transform.localPosition, fishPos, fishSpeed * Time.deltaTime);

            lookDir = fishPos - fish.transform.localPosition;
            // When the fish sits exactly on its target, lookRotation keeps the last heading
            // instead of being rebuilt from a zero vector.
            if(lookDir != Vector3.zero)
            {
                lookRotation = Quaternion.LookRotation(lookDir);
            }
            // Lerping by deltaTime eases the fish toward its heading over several frames rather
            // than snapping to it.
            fish.transform.rotation = Quaternion.Lerp(fish.transform.rotation, lookRotation, Time.deltaTime);

            timer += Time.deltaTime;
            // The target changes after moveTime whether or not it was reached, so a fish that
            // arrives early waits in place.
            if (timer > moveTime)
            {
                fishPos = GetPointWithinBowl();
            }
        }

        public void MoveDeadFish()
        {
            fish.transform.localPosition = deadPoint.localPosition;
            fish.transform.rotation = deadPoint.rotation;
        }

        public bool IsBowlBroken()
        {
            return broken;
        }
    }
}
