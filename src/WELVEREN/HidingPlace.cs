/*
 * A hiding spot vehicle that can be detected only while its door is open. Start records the door's
 * starting local rotation.
 */
using Homebrew;
using UnityEngine;
namespace WELVEREN {
    public class HidingPlace : Vehicle {

        [Foldout("Hiding Place Properties")]
        [SerializeField]
        private Transform cameraParent;
        [Foldout("Hiding Place Properties")]
        [SerializeField]
        private Transform cameraGrandParent;
        [Foldout("Hiding Place Properties")]
        [SerializeField]
        private Transform customViewport;
        [Foldout("Hiding Place Properties")]
        [SerializeField]
        private Transform animationCamPos;
        [Foldout("Hiding Place Properties")]
        [SerializeField]
        private Door myDoor;
        [Foldout("Peek Target", false)]
        public Vector3 targetPeek;
        Quaternion startPeek;


        protected override void Start () {
            base.Start ();
            if (myDoor != null) {
                startPeek = myDoor.transform.localRotation;
            }
        }

        /// <summary>
        /// Any door state other than Open hides the spot before the base rules are checked.
        /// </summary>
        public override bool IsDetectableByCharacter (Character detector) {
            if (myDoor.GetDoorState () != Door.DoorState.Open) {
                return false;
            }
            return base.IsDetectableByCharacter (detector);
        }

    }
}
