// Stand-in for Unity's colliders and PhysicMaterial (UnityEngine.PhysicsModule, VehiclesModule): shapes kept, world shapes and bounds computed, no simulation.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }

    public class Collider : Component
    {
        private PhysicMaterial shared, instance;

        static Collider()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Physics).TypeHandle);
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Unlike Unity, which reports empty bounds for a disabled collider or an inactive object,
        /// these bounds are computed from the shape whatever the enabled state.
        /// </summary>
        public Bounds bounds => WorldShape.Bounds;

        public PhysicMaterial sharedMaterial
        {
            get => shared;
            set { shared = value; instance = null; }
        }

        public PhysicMaterial material
        {
            get
            {
                if (instance == null && shared != null) instance = new PhysicMaterial(shared.name + " (Instance)");
                return instance;
            }
        }

        internal virtual Shape WorldShape => Shape.Capsule(transform.position, transform.position, 0f);

        internal Vector3 Scale => transform.lossyScale;

        internal float MaxScale(int skip) => Mathf.Max(Mathf.Max(skip == 0 ? 0f : Mathf.Abs(Scale.x), skip == 1 ? 0f : Mathf.Abs(Scale.y)), skip == 2 ? 0f : Mathf.Abs(Scale.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape => Shape.Cube(transform.TransformPoint(center), transform.rotation, Vector3.Scale(size, Scale) * 0.5f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape
        {
            get
            {
                Vector3 c = transform.TransformPoint(center);
                return Shape.Capsule(c, c, Mathf.Abs(radius) * MaxScale(-1));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Shape WorldShape
        {
            get
            {
                Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
                float r = Mathf.Abs(radius) * MaxScale(direction);
                float half = Mathf.Max(0f, Mathf.Abs(height * Vector3.Dot(axis, Scale)) * 0.5f - r);
                Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * half;
                return Shape.Capsule(c - d, c + d, r);
            }
        }
    }

    public class WheelCollider : Collider
    {
        private const float Radius = 0.5f;

        public float motorTorque { get; set; }
        public float steerAngle { get; set; }

        public float rpm
        {
            get
            {
                Rigidbody rb = attachedRigidbody;
                // Unity simulates rpm; here it is the body's speed along the steered forward axis
                // divided by the scaled wheel circumference, times 60, so at scale 1 a speed of
                // 3.1416 along that axis gives 3.1416 / 3.1416 * 60 = 60.
                return rb == null ? 0f : Vector3.Dot(rb.velocity, transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward) / (2f * Mathf.PI * Radius * MaxScale(-1)) * 60f;
            }
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }

        internal override Shape WorldShape => Shape.Capsule(transform.position, transform.position, Radius * MaxScale(-1));
    }
}
