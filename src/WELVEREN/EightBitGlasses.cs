/*
 * The client that owns the character spawns a networked LaserLight from the laserPointer prefab
 * path, then on the next frame asks every client by RPC to run PickUp with the character's view
 * ID.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class EightBitGlasses : SkinScript
    {
        public Item_Resources_Data laserPointer;
        protected override void Apply()
        {
            base.Apply();
            // This syncs all clients
            if (myCharacter.phoView.IsMine)
            {
                LaserLight laserLight = PhotonNetwork.Instantiate(laserPointer.prefabPath, Vector3.zero, Quaternion.identity).gameObject.GetComponent<LaserLight>();
                GameManager.instance.StartCoroutine(WaitToPickUP(laserLight));
            }
        }

        IEnumerator WaitToPickUP(LaserLight lightpointer)
        {
            // Holds the RPC back one frame after instantiation.
            yield return null;
            lightpointer.phoView.RPC("PickUp", RpcTarget.All, myCharacter.phoView.ViewID);
        }
    }
}
