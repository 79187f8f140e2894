/*
 * A battery item that seats inside a SmokeDetector. While its cap state is Capped it is parented
 * to the detector's plug and stays kinematic whatever SetKinematic receives. Picking it up marks
 * it Loose and, only if it was seated, tells its detector to drop its reference. FallOut loosens
 * it, reparents it to the room and hands it to physics. Charged starts true and is cleared by the
 * detector's Beep.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class SmokeDetectorBattery : Edible
    {
        [SerializeField, Foldout("Debug", false)]
        private SmokeDetector myDetector;

        public SmokeDetectorCap.CapState cappedState;
        protected void SetCapState(SmokeDetectorCap.CapState state)
        {
            cappedState = state;
        }

        private bool charged = true;

        #region Inherited Methods

        public override void SetKinematic(bool state)
        {
            if (cappedState == SmokeDetectorCap.CapState.Capped) base.SetKinematic(true);
            else base.SetKinematic(state);
        }

        public override void PickUp(int characterId)
        {
            // Read before base.PickUp and SetCapState run, since the state is set to Loose right
            // after.
            bool wasSeated = cappedState == SmokeDetectorCap.CapState.Capped;
            base.PickUp(characterId);
            SetCapState(SmokeDetectorCap.CapState.Loose);
            if (myDetector && wasSeated)
            {
                myDetector.RemoveBattery();
            }
        }
        #endregion

        public void FallOut()
        {
            // Loose is set before SetKinematic(false), since a Capped state would force the
            // battery kinematic.
            SetCapState(SmokeDetectorCap.CapState.Loose);
            SetRoomAsParent();
            SetKinematic(false);
        }

        public void AttachToDetector(SmokeDetector detector, Vector3 localPos, Quaternion localRot)
        {
            myDetector = detector;
            // Drop first frees it from any holder. The Capped state then keeps it kinematic while
            // it sits on the plug.
            Drop();
            SetCapState(SmokeDetectorCap.CapState.Capped);
            transform.parent = detector.plug.transform;
            SetKinematic(true);
            transform.localPosition = localPos;
            transform.localRotation = localRot;
        }


        public void SetCharged(bool chargeBool)
        {
            charged = chargeBool;
        }

        public bool IsCharged()
        {
            return charged;
        }

    }
}
