/*
 * Tracks Baby characters whose main collider is inside this trigger volume. On entry it registers
 * the zone with the character, and on exit it removes it. While a character is inside, Update asks
 * it to CheckDanger every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class DangerZone : MonoBehaviour
    {
        public Vehicle myVehicle;
        private List<Character> myCharacters;

        void Awake()
        {
            myCharacters = new List<Character>();
        }

        public void OnTriggerEnter(Collider other)
        {
            CharacterCollider cc = other.transform.transform.GetComponent<CharacterCollider>();
            // Only Main-type colliders of a Baby count, so limbs or secondary colliders entering
            // do not add the character again.
            if (cc && cc.colliderType == CharacterColliderType.Main && cc.GetCharacter() is Baby)
            {
                cc.GetCharacter().AddDangerZone(this);
                myCharacters.Add(cc.GetCharacter());
            }
        }
        public void OnTriggerExit(Collider other)
        {
            CharacterCollider cc = other.transform.transform.GetComponent<CharacterCollider>();
            if (cc && cc.colliderType == CharacterColliderType.Main && cc.GetCharacter() is Baby)
            {
                cc.GetCharacter().RemoveDangerZone(this);
                // List.Remove drops only the first match, so an entry added twice needs two exits
                // to clear.
                myCharacters.Remove(cc.GetCharacter());
            }
        }

        void Update()
        {
            for(int i = 0;i < myCharacters.Count;i++)
            {
                myCharacters[i].CheckDanger();
            }
        }
    }
}
