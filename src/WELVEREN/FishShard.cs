/*
 * A fish shard that stays kinematic until it is freed. Once freed, it flaps about once a second by
 * adding an upward random velocity, up to an optional bounce limit. SetDead switches the animator
 * between the none and idle triggers, and SetFree also calls SetRoomAsParent.
 */
using System;
using UnityEngine;
using WELVEREN;

namespace WELVEREN
{
    public class FishShard : Shard
    {
        public Animator anim;

        [SerializeField]
        private bool dead;
        [SerializeField]
        private bool freed;

        private int curBounces;
        private float timer;

        private string fish_Flap = "Fish_Flap";
        private string none = "none";
        private string idle = "idle";

        /// <summary>
        /// A value of -1 means no limit. Any other value caps how many jumps JumpyBoi performs.
        /// </summary>
        public int totalBounces = -1;
        private float jumpTime = 1f;

        protected override void Awake()
        {
            base.Awake();
            colliders.Deactivate();
        }

        protected override void Start()
        {
            base.Start();
            colliders.Deactivate();
        }

        public void SetDead(bool dead)
        {
            this.dead = dead;
            if (dead)
            {
                anim.SetTrigger(none);
            }
            else
            {
                anim.SetTrigger(idle);
            }
        }

        public bool GetDead()
        {
            return dead;
        }

        public void SetFree(bool freed)
        {
            this.freed = freed;
            SetRoomAsParent();
        }

        /// <summary>
        /// This replaces the base detectable update, and base.UpdateDetectableState is not called.
        /// While not freed, the fish is forced kinematic every frame. Once freed, timer accumulates
        /// until it passes jumpTime (1 s), then resets and triggers a jump.
        /// </summary>
        protected override void UpdateDetectableState(bool isMine)
        {
            if (!freed)
            {
                SetKinematic(true);
                return;
            }

            timer += Time.deltaTime;
            if (timer > jumpTime)
            {
                timer = 0f;
                JumpyBoi();
            }
        }

        void JumpyBoi()
        {
            if (totalBounces != -1 && curBounces >= totalBounces)
                return;

            // The sideways part comes from a random point in the unit sphere and y is forced to 1.
            // With the scale of 3, each jump adds 3 upward and at most 3 sideways as a velocity
            // change.
            Vector3 jumpDirection = UnityEngine.Random.insideUnitSphere;
            jumpDirection.y = 1f;

            PlaySound(fish_Flap);
            GetRigidbody().AddForce(jumpDirection * 3f, ForceMode.VelocityChange);
            curBounces++;
        }
    }
}
