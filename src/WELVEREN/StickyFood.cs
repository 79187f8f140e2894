/*
 * Edible food that, once it becomes undetectable, is held kinematic and counts up to stickyTime
 * seconds. It then becomes detectable again and is reparented to the room. Every collision also
 * runs the splat check, while the splat rotation override is empty, so the food keeps its
 * orientation. Eating it stops its persistent effect.
 */
using UnityEngine;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    public class StickyFood : Edible
    {
        [SerializeField]
        [Foldout("Sticky", false)]
        private float stickyTime = 5;
        [SerializeField]
        [Foldout("Sticky", false)]
        private ParticleSystemArray persistentEffect;

        float timer;

        [PunRPC]
        public override void Ate(int characterId)
        {
            base.Ate(characterId);
            persistentEffect.Deactive();
        }

        protected override void EnterUndetectableState()
        {
            base.EnterUndetectableState();

            // Restarting at zero gives each sticky period the full stickyTime.
            timer = 0f;
        }

        protected override void EnterDetectableState()
        {
            base.EnterDetectableState();
            SetRoomAsParent();
        }

        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();

            // Reapplied every frame while stuck; with stickyTime 5 the food stays fixed for 5
            // seconds.
            SetKinematic(true);

            timer += Time.deltaTime;

            if (timer >= stickyTime)
            {
                SetStateDetectable();
            }
        }

        protected override void RotateForSplatCollision(Vector3 normal)
        {
        }

        public override void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal)
        {
            base.CollisionAction(col, hitPoint, normal);
            CheckSplatCollision(col, hitPoint, normal);
        }
    }
}
