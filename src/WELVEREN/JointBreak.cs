/*
 * When the physics engine breaks this object's joint, sends a BreakJoint RPC to all clients. Each
 * client then makes the joint's rigidbody non-kinematic, plays the break sound and destroys the
 * joint. The null check means a second call does nothing once the joint is gone.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
	public class JointBreak : WELVERENObject
	{
        public string onJointBreakSoundEvent = "";
        public string CleanString = "Knocked Down Painting";

        private int picPoints = 5;

        Joint myJoint;

        protected override void Awake()
        {
            base.Awake();
            myJoint = GetComponent<Joint>();
        }

        void OnJointBreak(float breakForce)
        {
            // The RPC is skipped unless the client is connected or in offline mode.
            if (!PhotonNetwork.IsConnected && !PhotonNetwork.OfflineMode)
            {
                return;
            }

            phoView.RPC("BreakJoint", RpcTarget.All);
        }

        [PunRPC]
        public void BreakJoint()
        {
            if (myJoint == null)
            {
                return;
            }

            myJoint.GetComponent<Rigidbody>().isKinematic = false;
            PlaySound(onJointBreakSoundEvent, false, null);
            Destroy(myJoint);
        }
    }
}
