/*
 * Flicks a hinged diving board when someone standing on it jumps. Trigger events keep a list of
 * locally owned characters whose main collider is on the board. Any listed character's jump press
 * sends an RPC to all clients. Each client then enables the hinge motor for 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using Rewired;

namespace WELVEREN
{
    public class DivingBoard : MonoBehaviour
    {

        public HingeJoint board;
        /// <summary>
        /// Holds only main colliders of characters owned on this client that pass the detectability
        /// check.
        /// </summary>
        public List<Character> characters;
        public string bounceSound = "Pool_Jump";
        public PhotonView phoView;

        int i = 0;
        public void Update()
        {
            for (i = 0; i < characters.Count; i++)
            {
                if (characters[i].controls.jumpButtonDown)
                {
                    // Sends one RPC per listed character pressing jump in that frame.
                    phoView.RPC("ActivateMotor", RpcTarget.All);
                }
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            CharacterCollider col = other.GetComponent<CharacterCollider>();
            if (col == null)
                return;
            Character character = col.GetCharacter();
            if (!character.phoView.IsMine)
                return;
            // The character is passed as its own detector.
            if (!character.IsDetectableByCharacter(character))
                return;
            if (col.colliderType == CharacterColliderType.Main)
            {
                characters.Add(character);
            }

        }

        public void OnTriggerExit(Collider other)
        {
            CharacterCollider col = other.GetComponent<CharacterCollider>();
            if (col == null)
                return;
            Character character = col.GetCharacter();
            if (col.colliderType == CharacterColliderType.Main && characters.Contains(character))
            {
                characters.Remove(character);
            }

        }

        [PunRPC]
        public void ActivateMotor()
        {
            StartCoroutine(ActivateMotorIEnumerator());
        }

        /// <summary>
        /// Turning the motor on briefly applies the hinge's configured motor settings, then lets
        /// the board spring back.
        /// </summary>
        IEnumerator ActivateMotorIEnumerator()
        {
            board.useMotor = true;
            yield return new WaitForSeconds(0.1f);
            board.useMotor = false;
            yield break;
        }
        
    }
}
