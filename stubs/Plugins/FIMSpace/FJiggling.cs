// Stand-in for FImpossible Creations' Jiggling (FIMSpace.Jiggling): jiggle settings kept; nothing is moved.
using UnityEngine;

namespace FIMSpace.Jiggling
{
    public class FJiggling_Simple : MonoBehaviour
    {
        public Transform TransformToAnimate;
        public float JiggleFrequency;
        public float JiggleTiltValue;
        protected bool initialized;

        protected virtual void Start() => Init();

        protected virtual void Init()
        {
            if (initialized) return;
            if (TransformToAnimate == null) TransformToAnimate = transform;
            initialized = true;
        }

        public void StartJiggle() => Init();
    }

    public class FJiggling_Active : MonoBehaviour
    {
        public float JiggleFrequency;
        public float JiggleTiltValue;
        public Vector3 ScaleAxesMultiplier = Vector3.one;
    }
}
