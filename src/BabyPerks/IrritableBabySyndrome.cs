/*
 * When the owning client's baby reaches exactly 100 sickness, Update spawns two to five poops on
 * every client and then lowers sickness by 25. The owner first reuses the Photon view IDs of
 * pooled poops and allocates new IDs only for the rest. It sends all of these IDs in one RPC. Each
 * client then revives a pooled poop for every ID it can find, or creates a new one bound to that
 * ID. Pool puts a poop back for reuse by the next spawn.
 */
namespace BabyPerks
{
    using Photon.Pun;
    using UnityEngine;
    using WELVEREN;

    public class IrritableBabySyndrome : BabyPerk
    {
        private int minPoop = 2;
        private int maxPoop = 5;
        [SerializeField]
        [Homebrew.Foldout("Debug", false)]
        private System.Collections.Generic.List<BabyPoop> pool = new System.Collections.Generic.List<BabyPoop>();
        private BabyPoop poopPrefab;

        public override void Initialize(Character myCharacter)
        {
            base.Initialize(myCharacter);
        }

        private void Update()
        {
            // Only the owner acts, and sickness must equal 100f exactly; lowering it right after
            // keeps this from firing again next frame.
            if (this.myBaby.phoView.IsMine && this.myBaby.stats.sickness == 100f)
            {
                SpawnPoops();
                this.myBaby.ChangeSickness(-25f);
            }
        }

        private void SpawnPoops()
        {
            // Decide how many poops to spawn
            int randomCount = Random.Range(minPoop, maxPoop + 1);
            int[] viewIds = new int[randomCount];
            // First use all the poops we already have in our pool.
            for (int i = 0; i < pool.Count && i < randomCount; i++)
            {
                viewIds[i] = pool[i].phoView.ViewID;
            }

            // If we need more, find new view ids to request
            for (int i = pool.Count; i < randomCount; i++)
            {
                // The remaining slots get freshly allocated IDs; with 5 poops and 2 pooled, slots
                // 2 to 4 are new.
                viewIds[i] = Photon.Pun.PhotonNetwork.AllocateViewID(false);
            }

            // RpcTarget.All runs the overload below on every client, this one included, with the
            // same ID array.
            myBaby.phoView.RPC(nameof(SpawnPoops), RpcTarget.All, viewIds);
        }

        [PunRPC]
        public void SpawnPoops(int[] poopIds)
        {
            myBaby.effector.QuickPoop();
            for (int i = 0; i < poopIds.Length; i++)
            {
                // Find the poop.
                PhotonView view = PhotonView.Find(poopIds[i]);
                BabyPoop poop = null;
                // If we already have one, yank it out of our list.
                if (view != null)
                {
                    poop = view.GetComponent<BabyPoop>();
                    poop.Reenable();
                    poop.meshControl.Grow(0.5f);
                    // Taking it out of the pool stops a later spawn from reusing a poop that is
                    // still live.
                    pool.Remove(poop);
                }
                else
                {
                    poop = Instantiate(poopPrefab, transform.position, Quaternion.identity);
                    poop.phoView.ViewID = poopIds[i];
                }
                poop.myIBS = this;
            }
        }

        public void Pool(BabyPoop toPool)
        {
            pool.Add(toPool);
        }
    }
}
