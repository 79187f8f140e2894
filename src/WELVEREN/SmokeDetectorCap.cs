/*
 * A cap that sits kinematic on a smoke detector until it falls off or is picked up. While capped,
 * every SetKinematic call forces kinematic on, so AttachToDetector and FallOff must set the cap
 * state before touching physics.
 */
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class SmokeDetectorCap : Edible
    {
        public enum CapState
        {
            Capped,
            Loose
        }

        public CapState state;

        SmokeDetector smokeDectector;

        protected void SetCapState(CapState state)
        {
            this.state = state;
        }

        public override void SetKinematic(bool state)
        {
            if (this.state == CapState.Capped)
            {
                base.SetKinematic(true);
            }
            else
            {
                base.SetKinematic(state);
            }
        }

        [PunRPC]
        public override void PickUp(int characterId)
        {
            // Picking up a cap that still references its detector opens that detector before the
            // base pickup runs.
            if(smokeDectector)
                smokeDectector.SetSmokeDetectorState(SmokeDetector.SmokeDetectorState.Open);

            base.PickUp(characterId);
        }

        public void FallOff()
        {
            SetCapState(CapState.Loose);
            SetKinematic(false);
            // Clearing the reference means a later pickup no longer opens the detector.
            smokeDectector = null;
        }

        public void AttachToDetector(SmokeDetector newSmokeDetector, Vector3 pos, Quaternion rot)
        {
            SetCapState(CapState.Capped);
            SetKinematic(true);
            smokeDectector = newSmokeDetector;
            transform.position = pos;
            transform.rotation = rot;
        }
    }
}
