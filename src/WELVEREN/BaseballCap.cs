/*
 * When the skin is applied, the client that owns the character spawns a networked Baseball from
 * the ball prefab path and, one frame later, calls its Interact with that character.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class BaseballCap : SkinScript
    {
        public Item_Resources_Data ball;
        protected override void Apply()
        {
            base.Apply();
            // This syncs all clients
            if (myCharacter.phoView.IsMine)
            {
                Baseball examplePrefab = PhotonNetwork.Instantiate(ball.prefabPath, Vector3.zero, Quaternion.identity).gameObject.GetComponent<Baseball>();
                GameManager.instance.StartCoroutine(WaitToPickUP(examplePrefab));
                Debug.Log("Ball blaster created!");
            }
        }

        IEnumerator WaitToPickUP(Baseball baseball)
        {
            // Resumes on the next frame, after the new object's Start has run, so Interact runs on
            // a fully set-up object.
            yield return null;
            baseball.Interact(myCharacter);
        }
    }
}
