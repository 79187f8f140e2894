/*
 * Particle collider that applies a buff to the characters its particles hit, but only after its
 * trigger has touched an object tagged "Fire", and only from the client that owns the spraying
 * character.
 */
using UnityEngine;

namespace WELVEREN
{
    public class FireSpray : WELVERENParticleCollider
    {
        [SerializeField]
        private float canScoreNextTime;

        public bool fireBuff = false;

        private void OnTriggerEnter(Collider other)
        {
            Debug.Log("AYYY");
            if (other.gameObject.CompareTag(FireString))
            {
                Debug.Log("Fire!!!!");
                // Nothing in this class clears the flag, so a single contact keeps the buff on for
                // later hits.
                fireBuff = true;
            }
        }

        protected override void CharacterHit(Character hit)
        {
            
            if (myCharacter.phoView.IsMine && fireBuff)
            {
                // RpcTarget.All runs Buff on every client, this one included.
                hit.phoView.RPC("Buff", Photon.Pun.RpcTarget.All, fireBuffString, -1f);
            }
        }



        private string FireString = "Fire";
        private float scoreCooldown = .05f;
        private int valvePoints = 5;
        public string fireBuffString = "FireBuff";
    }
}
