/*
 * EdibleContainer whose break RPC hides the ice cube meshes, plays the break effect and sound, and
 * moves the broken object under the broken-objects parent. When valid IDs are sent, each shard is
 * woken, enabled, given its colliders and the matching network view ID, then pushed with a random
 * upward impulse.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class IceTray : EdibleContainer
    {
        public GameObject iceCubes;
        public GameObject iceCubeMeshes;

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            // canBreak is cleared first, so a repeated RPC does nothing.
            if (!canBreak) return;
            canBreak = false;

                iceCubeMeshes.SetActive(false);

            if (breakEffect) breakEffect.Play();
            PlaySound(breakSound);
            // A first ID of -1 means no shard IDs were sent, so only the broken object is shown.
            if (ids[0] != -1)
            {

                for (int i = 0; i < shards.Length; i++)
                {

                    shards[i].ForceAwake();
                    shards[i].enabled = true;
                    curEaten = 16;
                    shards[i].colliders.Activate();

                    shards[i].phoView.ViewID = ids[i];
                }

                brokenObject.SetActive(true);
                brokenObject.transform.parent = HierarchyManager.BrokenObjects;

                Vector3 force = new Vector3();

                for (int i = 0; i < shards.Length; i++)
                {
                    // Example: x and z are random in -1 to 1 with y 1, and after scaling by 1.5
                    // each shard gets an upward impulse of 1.5.
                    force.Set(Random.Range(-1f, 1f), 1, Random.Range(-1f, 1f));
                    force *= 1.5f;
                    shards[i].GetRigidbody().AddForce(force, ForceMode.Impulse);
                }
            }
            else
            {
                brokenObject.SetActive(true);
                brokenObject.transform.parent = HierarchyManager.BrokenObjects; 
            }
        }

    }
}
