/*
 * Spawns as a physics projectile: OnInstantiate gives it a one-shot velocity, it grows from
 * nothing while flying, and its first collision releases its burst effect and destroys it.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    [RequireComponent(typeof(Rigidbody))]
    public class AcidBall : MonoBehaviour
    {
        [SerializeField] public ParticleSystem acidBurst;
        private Collider[] colliders;
        private Rigidbody rb;
        private float lifeTime;

        public void Start()
        {
            transform.localScale = Vector3.zero;
        }

        void Update()
        {
            lifeTime += Time.deltaTime;
            // Lerp clamps its factor, so the ball reaches full size after 0.5 s (0.5 × 2 = 1) and
            // stays there.
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, lifeTime * 2f);
        }

        public void OnInstantiate(Vector3 force)
        {
            rb = GetComponent<Rigidbody>();
            rb.AddForce(force, ForceMode.VelocityChange);
        }

        public void IgnoreColliders(Collider[] collidersToIgnore)
        {
            colliders = GetComponentsInChildren<Collider>();
            colliders.IgnoreColliders(collidersToIgnore);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Reparenting first keeps the burst alive, because Destroy below removes the ball
            // together with its children.
            acidBurst.transform.parent = HierarchyManager.Effects;
            acidBurst.transform.rotation = Quaternion.identity;
            acidBurst.Play();
            Destroy(gameObject);
        }
    }
}
