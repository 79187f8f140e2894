/*
 * Starts a climb when a locally owned baby touches this trigger from below while facing it, or
 * when a swimming baby presses jump with its mouth above water. Child 0 is the climb line and
 * child 1 the optional exit; the climber's sideways offset along child 0 goes to its movement. If
 * a rigidbody is set, every client gets an RPC that shoves it with the climber's velocity and
 * weight. PostClimbEnter is the hook subclasses use once a climb begins.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// The AddForce RPC is sent through this view.
    /// </summary>
    [RequireComponent(typeof(PhotonView))]
    public class ClimbTrigger : MonoBehaviour
    {
        #region FIELDS
        #region INSPECTOR
        [SerializeField] bool forceClimberToCrawl = false;
        [SerializeField] Transform exitPoint = null;
        #endregion INSPECTOR
        public Transform climbPoint = null;
        public Transform climbExitPoint = null;

        /// <summary>
        /// Optional body the climber pushes on; when null no force is sent.
        /// </summary>
        [SerializeField] Rigidbody rb = null;

        public PhotonView photonView { get; private set; }
        #endregion FIELDS

        #region METHODS
        private void Awake()
        {
            // Needs at least one child; a second child is optional here.
            climbPoint = transform.GetChild(0);
            if(transform.childCount > 1)
            {
                climbExitPoint = transform.GetChild(1);
            }
            photonView = GetComponent<PhotonView>();
        }

        /// <summary>
        /// Colliders other than a character's main collider matter only when vehicle-tagged and
        /// part of a swimming baby. For the main collider every check must pass: locally owned, not
        /// in a vehicle, trigger forward within about 41 degrees of world up (dot 0.75), character
        /// facing along -up within the same cone, able to climb or holding jump, feet at least 0.05
        /// below the trigger, not already climbing, and a baby.
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            CharacterCollider characterCollider = other.GetComponent<CharacterCollider>();
            if (characterCollider == null || characterCollider.colliderType != CharacterColliderType.Main)
            {
                if (other.gameObject.CompareTag(Vehicle.TAG_VEHICLE))
                {
                    Swimming swimming = other.GetComponentInParent<Swimming>();
                    if (swimming && swimming.GetCharacter())
                    {
                        if (swimming.GetCharacter().characterType == CharacterType.Baby && swimming.GetCharacter().controls.jumpButton && swimming.GetCharacter().phoView.IsMine
                            && swimming.GetCharacter().bodyParts.mouthPos.position.y > swimming.WaterHeight)
                        {
                            Debug.LogError("Mouth Y: " + swimming.GetCharacter().bodyParts.mouthPos.position.y.ToString()
                                + "\nWorld Height: " + swimming.WaterHeight.ToString());
                            ClimbOnEnter(swimming.GetCharacter());
                        }
                    }
                }
                return;
            }

            if (!characterCollider.GetCharacter().phoView.IsMine) return;
            if(characterCollider.GetCharacter().myVehicle) return;
            if (!IsPointingUp()) return;
            if (!CharacterForwardIfFacing(characterCollider.GetCharacter().transform.forward)) return;
            if (!characterCollider.GetCharacter().movement.CanClimb() && !characterCollider.GetCharacter().controls.jumpButton) return;
            if (characterCollider.colliderType != CharacterColliderType.Main && characterCollider.colliderType != CharacterColliderType.Leg) return;
            if (characterCollider.GetCharacter().transform.position.y > (transform.position.y - 0.05f)) return;

            if (characterCollider.GetCharacter().movement.CurrentMovementState == Movement.MovementState.Climbing) return;
            if (characterCollider.GetCharacter().characterType == CharacterType.Baby)
            {
                if (characterCollider.GetCharacter().phoView.IsMine)
                {
                    Debug.LogError(@"HMMM ", gameObject);
                    ClimbOnEnter(characterCollider.GetCharacter());
                }
            }
        }

        private void ClimbOnEnter(Character character)
        {
            // Keeps only the climber's x in the climb point's local space, e.g. local (0.3, 1.2,
            // -0.5) becomes 0.3, so the climb starts level with where the character touched.
            Vector3 localStartPos = new Vector3(climbPoint.InverseTransformPoint(character.transform.position).x, 0.0f, 0.0f);
            float startPointWidthPos = localStartPos.x;
            Vector3 startPoint = climbPoint.TransformPoint(localStartPos);

            if (rb)
            {              
                Vector3 velocity = character.GetRigidbody().velocity;
                // Downward push scaled by climber mass, e.g. mass 10 gives (0, -20, 0), applied as
                // an impulse at the climber's position.
                Vector3 forceAtPosition = Vector3.up * -character.GetRigidbody().mass * 2.0f;
                Vector3 position = character.transform.position;
                // Sent to all clients so every copy of the body gets the same push.
                photonView.RPC("AddForce", RpcTarget.All, velocity, forceAtPosition, position);
            }
            
            character.movement.SetClimbing(this, startPointWidthPos);
            if (forceClimberToCrawl) character.stance.ForceToCrawl();
            PostClimbEnter(character);
        }

        [PunRPC]
        public void AddForce(Vector3 force, Vector3 forceAtPosition, Vector3 pos)
        {
            // VelocityChange adds the climber's velocity straight to the body whatever its mass;
            // the impulse at pos can also tip it.
            rb.AddForce(force, ForceMode.VelocityChange);
            rb.AddForceAtPosition(forceAtPosition, pos, ForceMode.Impulse);
        }

        bool IsPointingUp()
        {
            if (Vector3.Dot(transform.forward, Vector3.up) < 0.75f) return false;
            return true;
        }

        bool CharacterForwardIfFacing(Vector3 charForward)
        {
            if (Vector3.Dot(-transform.up, charForward) < 0.75f) return false;
            return true;
        }

        /// <summary>
        /// Reads the children itself when Awake has not run, which needs two children; it then only
        /// chooses the point and logs names.
        /// </summary>
        public void ForceClimb(Character c, bool climbDown = false)
        {
            if (climbPoint == null)
            {
                climbPoint = transform.GetChild(0);
                climbExitPoint = transform.GetChild(1);
            }
            Transform targetPoint; 
            if (climbDown)
            {
                targetPoint = climbExitPoint;
            }
            else
            {
                targetPoint = climbPoint;
            }
            Debug.Log(c.gameObject.name);
            Debug.Log(targetPoint.gameObject.name);
        }

        public Transform GetTargetPoint()
        {
            return climbPoint;
        }

        public Transform GetTargetExitPoint()
        {
            return climbExitPoint;
        }

        /// <summary>
        /// Called after climbing starts and any crawl is forced.
        /// </summary>
        protected virtual void PostClimbEnter(Character characterThatEnteredTrigger)
        {

        }

        #endregion METHODS
    }
}
