/*
 * A vehicle firework that plays its launch animation and sound once. Destroying it spawns an
 * explosion unless the scene is unloading or the client has left the room. Explode destroys the
 * networked object only on the owning client.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
namespace WELVEREN {
    public class Firework : Vehicle {
        [SerializeField]
        private bool launched = false;
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private Explosion explosion;
        public void Launch () {
            // The launched flag makes repeated calls do nothing.
            if (launched)
                return;
            anim.SetTrigger ("Launch");
            SoundManager.PlaySound ("Fireworks_Fire", this.gameObject);
            launched = true;
        }
        private IEnumerator WaitThenExplode () {
            yield return new WaitForSeconds (1.5f);
            Explode ();
        }
        public void Explode () {
            if (phoView.IsMine) {
                PhotonNetwork.Destroy (this.gameObject);
            }
        }
        protected override void OnDestroy () {
            base.OnDestroy ();
            // Scene unload or leaving the room tears the firework down without an explosion.
            if (!gameObject.scene.isLoaded || !PhotonNetwork.InRoom)
                return;
            Instantiate(explosion, transform.position, Quaternion.identity);
        }
    }
}
