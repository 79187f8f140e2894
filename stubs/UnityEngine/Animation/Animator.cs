// Stand-in for Unity's Animator and animation data (UnityEngine.AnimationModule): parameters, states, IK goals and weights are kept; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animator parameters, IK goals and weights are only stored here. No state machine or clip
    /// runs, so nothing moves, and this Animator never calls any StateMachineBehaviour callback,
    /// unlike Unity.
    /// </summary>
    public enum HumanBodyBones
    {
        Hips = 0,
        LeftUpperLeg = 1,
        RightUpperLeg = 2,
        LeftLowerLeg = 3,
        RightLowerLeg = 4,
        LeftFoot = 5,
        RightFoot = 6,
        Chest = 8,
        Neck = 9,
        Head = 10,
        RightShoulder = 12,
        LeftUpperArm = 13,
        RightUpperArm = 14,
        LeftLowerArm = 15,
        RightLowerArm = 16,
        LeftHand = 17,
        RightHand = 18
    }

    public enum AvatarIKGoal
    {
        LeftFoot = 0,
        RightFoot = 1,
        LeftHand = 2,
        RightHand = 3
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public struct AnimatorClipInfo
    {
        public float weight { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        public bool IsName(string name) => this.name != null && (this.name == name || this.name.EndsWith("." + name));
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
        public AnimatorClipInfo animatorClipInfo { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private Vector3[] ikPositions = new Vector3[4];
        private Quaternion[] ikRotations = new Quaternion[4];
        private float[] ikPositionWeights = new float[4], ikRotationWeights = new float[4];
        private Vector3 lookAtPosition;
        private float[] lookAtWeights = new float[5];
        private string state;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        /// <summary>
        /// deltaPosition is always zero and deltaRotation always identity, unlike Unity, which
        /// reports the root motion of the last evaluated frame.
        /// </summary>
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        public void Play(string stateName) => state = stateName;

        /// <summary>
        /// layerIndex is ignored, so every layer reports the state last given to Play, unlike
        /// Unity, which keeps a current state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };

        /// <summary>
        /// Bones are found by searching the descendants for a child named like the enum member.
        /// Unity instead uses the humanoid avatar's bone mapping.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => Find(transform, humanBoneId.ToString());

        private static Transform Find(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform c = parent.GetChild(i);
                if (c.name == name) return c;
                c = Find(c, name);
                if (c != null) return c;
            }
            return null;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[(int)goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotations[(int)goal] = goalRotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeights[(int)goal] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotationWeights[(int)goal] = value;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
        public void SetLookAtWeight(float weight) => SetLookAtWeight(weight, 0f, 1f, 0f, 0.5f);

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
        {
            lookAtWeights = new[] { weight, bodyWeight, headWeight, eyesWeight, clampWeight };
        }
    }
}
