/*
 * Only the owning client starts a detonation; the RPC then runs on every client, which spawns the
 * explosion prefab here, hands it the holder, triggers it and destroys the item.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class Dynamite : Edible
    {
        [SerializeField] private Explosion explosion;

        public void Explode()
        {
            if (phoView.IsMine)
            {
                phoView.RPC("Explode_RPC", RpcTarget.All);
            }
        }

        [PunRPC]
        void Explode_RPC()
        {
            Explosion explosion = Instantiate(this.explosion, transform.position, Quaternion.identity);
            explosion.SetCharacter(GetCharacter());
            explosion.Explode();
            DestroyItem();
        }
    }
}
