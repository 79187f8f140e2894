/*
 * Electrical item that, when zapped while plugged in and not yet fried, tells all clients to play
 * its explosion and mark it fried.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class OldToaster : Item, Electrical
    {
        public bool pluggedIn = true;
        public ParticleSystem explosion;
        bool fried;
        public void Zap()
        {
            if (!fried)
            {
                if (pluggedIn)
                {
                    phoView.RPC("Explode", RpcTarget.All);
                }
            }
        }

        [PunRPC]
        public void Explode()
        {
            explosion.Play();
            fried = true;
        }
    }
}
