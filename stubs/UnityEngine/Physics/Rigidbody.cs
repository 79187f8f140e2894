// Stand-in for Unity's Rigidbody (UnityEngine.PhysicsModule): no dynamics, keeps what the code sets; forces change the velocity once.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }

    public class Rigidbody : Component
    {
        private Vector3 com;
        private bool comSet;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float sleepThreshold { get; set; } = 0.005f;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public Vector3 centerOfMass
        {
            get => comSet ? com : AutoCenterOfMass();
            set { com = value; comSet = true; }
        }

        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        public void ResetCenterOfMass() => comSet = false;

        public void ResetInertiaTensor() => inertiaTensorRotation = Quaternion.identity;

        private Vector3 AutoCenterOfMass()
        {
            Vector3 sum = Vector3.zero;
            float total = 0f;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.isTrigger || !c.enabled || c.attachedRigidbody != this) continue;
                Bounds b = c.bounds;
                // Unlike Unity, which derives the centre from each collider's shape, this weights
                // each collider's bounds centre by its bounds volume.
                float v = Mathf.Max(b.size.x * b.size.y * b.size.z, 1e-6f);
                sum += b.center * v;
                total += v;
            }
            return total > 0f ? transform.InverseTransformPoint(sum / total) : Vector3.zero;
        }

        /// <summary>
        /// This moves the transform at once, whereas Unity applies MovePosition during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        public bool IsSleeping() => 0.5f * (velocity.sqrMagnitude + angularVelocity.sqrMagnitude) < sleepThreshold;

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
        }

        private Vector3 Change(Vector3 f, ForceMode mode, float inertia, int frozen)
        {
            if (isKinematic) return Vector3.zero;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) f /= inertia;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) f *= Time.fixedDeltaTime;
            int c = (int)constraints;
            return new Vector3((c & frozen) != 0 ? 0f : f.x, (c & frozen << 1) != 0 ? 0f : f.y, (c & frozen << 2) != 0 ? 0f : f.z);
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode, mass, 2);
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        /// <summary>
        /// Unlike Unity, which divides torque by the inertia tensor, this divides by mass: with
        /// mass 2 and ForceMode.Impulse, a torque of (0, 4, 0) adds (0, 2, 0) to angularVelocity.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode, mass, 16);

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
    }
}
