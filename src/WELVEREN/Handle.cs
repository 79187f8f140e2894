/*
 * Keeps a linked rigidbody attached to this handle. The colliders in deactivateOnHold are switched
 * off before pickup and back on before dropping. A coroutine started in Start moves the holding
 * rigidbody after every physics step to a point just below the handle, along that rigidbody's own
 * up axis.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

namespace WELVEREN {
    public class Handle : Item {
        [Homebrew.Foldout("Handle Properties", false)]
        public Collider[] deactivateOnHold;
        [Homebrew.Foldout("Handle Properties", false)]
        public Rigidbody holding;

        protected override void Start() {
            base.Start();
            StartCoroutine(FixHolding());
        }
        [PunRPC]
        public override void PickUp(int id) {
            // Colliders are disabled before the base pickup runs, so they are already off while it
            // executes.
            SetColliderListActiveState(false);
            base.PickUp(id);
        }

        public override void Drop() {
            SetColliderListActiveState(true);
            base.Drop();
        }

        void SetColliderListActiveState(bool activate) {
            for (int i = 0; i < deactivateOnHold.Length; i++) {
                deactivateOnHold[i].enabled = activate;
            }
        }

        IEnumerator FixHolding() {
            while (true) {
                // Waiting for the fixed update makes the reposition happen after each physics
                // step, overriding that step's movement.
                yield return new WaitForFixedUpdate();
                holding.transform.position = transform.position - (holding.transform.up * 0.3395278f);
            }
        }
    }



}
