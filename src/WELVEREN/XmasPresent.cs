/*
 * A breakable present. Breaking it spawns a random item from a list on the owner's client, and
 * releases a particle effect on every client.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class XmasPresent: Item
    {
        [SerializeField, Header("Present Setup")]
        private Item_Data itemsToSpawn;
        [SerializeField]
        private ParticleSystem toPlay;

        public override void SendBreakItem(Character character)
        {
            base.SendBreakItem(character);

            if (!phoView.IsMine)
                return;

            if (phoView.IsMine)
                itemsToSpawn.SpawnRandomItemFromList(phoView.Controller, transform.position, transform.rotation);
        }

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            base.BreakItem(ids);

            // Moving the effect under the effects root before activating it detaches it from the
            // present's transform.
            toPlay.transform.parent = HierarchyManager.Effects;
            toPlay.gameObject.SetActive(true);
        }
    }

}
