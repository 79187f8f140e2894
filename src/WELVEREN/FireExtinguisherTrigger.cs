/*
 * Trigger on the extinguisher spray that puts out whatever it touches. An Extinguishable found in
 * the collider's parents is extinguished on behalf of the extinguisher's character. Otherwise a
 * burning character loses its FireBuff. If that character is a Baby and the sprayer is a Daddy,
 * the sprayer also scores extinguish_baby_points with extinguish_message.
 */
using System.Collections.Generic;
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class FireExtinguisherTrigger : MonoBehaviour
    {
        [SerializeField]
        [Foldout("Point Party", false)]
        private int extinguish_baby_points = 150;

        [SerializeField]
        [Foldout("Point Party", false)]
        private int extinguish_fire_points = 25;

        [SerializeField]
        [Foldout("Point Party", false)]
        private string extinguish_message = "Extinguished Baby";

        [Foldout("Point Party", false), SerializeField]
        private string extinguish_fire_message = "Extinguished Fire";

        public FireExtinguisher extinguisher;

        public void OnTriggerEnter(Collider other)
        {
            Extinguishable fire = other.GetComponentInParent<Extinguishable>();
            if (fire != null)
            {
                fire.Extinguish(extinguisher.myCharacter);
            }
            else
            {
                CharacterCollider charCol = other.GetComponent<CharacterCollider>();

                // Both tests must hold: the stats must report the character on fire, and the buff
                // manager must hold a FireBuff to remove.
                if (charCol && charCol.GetCharacter().stats.IsOnFire() && charCol.GetCharacter().buffManager.ContainsBuff(typeof(FireBuff)))
                {
                    charCol.GetCharacter().buffManager.Remove(typeof(FireBuff));

                    if (charCol.GetCharacter().characterType == CharacterType.Baby && extinguisher.Character.characterType == CharacterType.Daddy)
                    {

                        GameMode.ScorePointPartyPoints(extinguisher.Character, extinguish_baby_points, extinguish_message);
                    }
                }
            }
        }
    }
}
