/*
 * Breaks a bed so its comforter and cushion detach from it, with the cushion left to fall under
 * physics.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Bed : Furniture
    {
        [SerializeField] private BedCushion cushion;
        [SerializeField] private GameObject comforter;

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            // Both parts are unparented before the base break runs.
            comforter.transform.parent = null;
            cushion.transform.parent = null;
            cushion.Rigidbody.isKinematic = false;
            base.BreakItem(ids);
        }
    }
}
