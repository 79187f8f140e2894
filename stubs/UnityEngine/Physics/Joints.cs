// Stand-in for Unity's joints (UnityEngine.PhysicsModule): settings kept, nothing simulated.
namespace UnityEngine
{
    public enum ConfigurableJointMotion
    {
        /// <summary>
        /// Unity also defines Limited = 1 between these two, which this enum lacks.
        /// </summary>
        Locked = 0,
        Free = 2
    }

    public enum JointProjectionMode
    {
        None,
        PositionAndRotation
    }

    public struct JointLimits
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointSpring
    {
        public float targetPosition;
    }

    /// <summary>
    /// Empty here, while Unity's SoftJointLimit carries limit, bounciness and contactDistance, so
    /// angularYLimit holds no values.
    /// </summary>
    public struct SoftJointLimit
    {
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public float connectedMassScale { get; set; } = 1f;
    }

    public class FixedJoint : Joint
    {
    }

    public class HingeJoint : Joint
    {
        public bool useSpring { get; set; }
        public bool useMotor { get; set; }
        public JointSpring spring { get; set; }
        public JointLimits limits { get; set; }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public SoftJointLimit angularYLimit { get; set; }
        public Vector3 targetAngularVelocity { get; set; }
        public bool configuredInWorldSpace { get; set; }
        public JointProjectionMode projectionMode { get; set; }
        public float projectionDistance { get; set; } = 0.1f;
        public float projectionAngle { get; set; } = 180f;
    }
}
