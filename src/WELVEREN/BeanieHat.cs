/*
 * The client that owns the character spawns a networked Vape from the vape prefab path, then on
 * the next frame asks every client by RPC to run PickUp with the character's view ID.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class BeanieHat : SkinScript
    {
        public Item_Resources_Data vape;
        protected override void Apply()
        {
            base.Apply();
            if (myCharacter.phoView.IsMine)
            {
                Vape examplePrefab = PhotonNetwork.Instantiate(vape.prefabPath, Vector3.zero, Quaternion.identity).gameObject.GetComponent<Vape>();
                GameManager.instance.StartCoroutine(WaitToPickUP(examplePrefab));
            }
        }

        IEnumerator WaitToPickUP(Vape vaperdad)
        {
            // Holds the RPC back one frame after instantiation.
            yield return null;
            vaperdad.phoView.RPC("PickUp", RpcTarget.All, myCharacter.phoView.ViewID);
        }
    }
}
