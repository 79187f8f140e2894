/*
 * Trigger on the deodorant spray that becomes armed by touching fire and then burns other
 * characters. OnTriggerEnter sets firedUp and returns when the collider has an Extinguishable
 * parent or the Fire tag. For any other collider it needs a CharacterCollider. Once firedUp is
 * set, it applies fireBuff with a duration of 30 to any character except the sprayer's own.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class DeodorantSprayTrigger : MonoBehaviour
    {
        [SerializeField]
        [Foldout("Point Party", false)]
        private int extinguish_baby_points = 150;

        [Foldout("Point Party", false), SerializeField]
        private int extinguish_fire_points = 25;

        [Foldout("Point Party", false), SerializeField]
        private string extinguish_message = "Extinguished Baby";

        [Foldout("Point Party", false), SerializeField]
        private string extinguish_fire_message = "Extinguished Fire";

        public Buff fireBuff;
        public bool firedUp;
        public SprayDeodorant sprayDeodorant;
        public Transform fireSpot;
        public Vector3 fireLocation;

        public void OnTriggerEnter(Collider other)
        {
            if (other.GetComponentInParent<Extinguishable>() != null || other.tag == Tags.Fire)
            {
                Debug.Log("AYYY");
                firedUp = true;
                return;
            }

            CharacterCollider charCol = other.GetComponent<CharacterCollider>();

            if (!charCol)
                return;

            //ignore the character who is spraying
            if (charCol.GetCharacter() == sprayDeodorant.myCharacter && firedUp)
            {
                return;
            }

            // Nothing in this method clears firedUp, so once it is armed every later entry by
            // another character gets the buff.
            if (charCol.GetCharacter() != sprayDeodorant.myCharacter && firedUp)
            {
                charCol.GetCharacter().buffManager.Buff(fireBuff, 30);

            }
        }
    }

}
