// Stand-in for RootMotion's PuppetMaster (RootMotion.Dynamics): mode, state, weights and muscles kept; nothing is simulated, mode switches are instant.
using System;
using UnityEngine;

namespace RootMotion.Dynamics
{
    [Serializable]
    public class Muscle
    {
        [Serializable]
        public class Props
        {
            public bool mapPosition;
        }

        public ConfigurableJoint joint;
        public Transform target;
        public Props props = new Props();

        public Transform transform => joint != null ? joint.transform : null;
        public Rigidbody rigidbody => joint != null ? joint.GetComponent<Rigidbody>() : null;
        public Collider[] colliders => joint != null ? Array.FindAll(joint.GetComponentsInChildren<Collider>(true), c => c.gameObject == joint.gameObject) : new Collider[0];
    }

    public class PuppetMaster : MonoBehaviour
    {
        public enum Mode
        {
            Active,
            Kinematic,
            Disabled
        }

        /// <summary>
        /// This enum has only Alive, while PuppetMaster also has Dead and Frozen states.
        /// </summary>
        public enum State
        {
            Alive
        }

        public Muscle[] muscles = new Muscle[0];
        public Transform targetRoot;
        public Mode mode;
        public State state;
        public float blendTime = 0.1f;
        public bool angularLimits;
        public float mappingWeight = 1f;
        public float pinWeight = 1f;
        public float muscleWeight = 1f;
        public float muscleSpring = 100f;
        public float muscleDamper;

        /// <summary>
        /// This is always false, while PuppetMaster reports true while it blends from one mode to
        /// another over blendTime.
        /// </summary>
        public bool isSwitchingMode => false;

        public void CallLateUpdate()
        {
        }
    }
}

namespace RootMotion.FinalIK
{
    internal static class Library
    {
    }
}
