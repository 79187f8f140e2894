/*
 * Base for objects that receive particle collisions. Each collision plays two sound events, then
 * resolves the hit object to a Character, either directly or through a CharacterCollider. A
 * character hit awards point-party points to this collider's owner when that owner is a Baby, then
 * calls the overridable CharacterHit. Anything else is checked for a CleaningTrigger, which plays
 * its effect and scores cleaning points. The owner is set through SetCharacter, which the particle
 * zone calls when the gun is picked up.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class WELVERENParticleCollider : MonoBehaviour {


        [Foldout("Point Party", false)]
        [SerializeField]
        private int slidePoints = 10;

        [Foldout("Point Party", false)]
        [SerializeField]
        private string partyMessage = "Sliding";

        //The sound event a collision between the object and the character will trigger
        [Tooltip("Plays a sound event on collisions")]
        [SerializeField]
        protected string collisionSoundEvent;
        [Tooltip("Plays a sound event on collisions")]
        [SerializeField]
        protected string collisionSoundEvent2;

        //Character that we have a reference to
        [SerializeField]
        protected Character myCharacter;

        //Score things
        private float canScoreNextTime = 0f;
        private float scoreCooldown = .05f;
        public string CleanString = "Cleaned Mess";

        private int valvePoints = 5;

        public void SetCharacter(Character c)
        {
            myCharacter = c;

        }


        public void Clean(Character c)
        {
            // The 0.05 s cooldown allows one cleaning award per window. Collisions at 1.00 s and
            // 1.03 s score once; one at 1.06 s scores again.
            if (Time.time < canScoreNextTime)
            {
                return;
            }

            GameMode.ScorePointPartyPoints(c, valvePoints, CleanString);
            canScoreNextTime = Time.time + scoreCooldown;
        }

        protected virtual void OnParticleCollision(GameObject other)
        {
            //Attempt to get a reference to the possibly hit character 
            Character hitCharacter = other.GetComponent<Character>();
            SoundManager.PlaySound(collisionSoundEvent, gameObject);
            SoundManager.PlaySound(collisionSoundEvent2, gameObject);

            if (hitCharacter == null)
            {
                var collider = other.GetComponent<CharacterCollider>();
                if (collider)
                {
                    hitCharacter = collider.GetCharacter();
                }
            }

            if (hitCharacter != null)
            {
                // Points go to the sprayer, not to the character that was hit, and only when the
                // sprayer is a Baby.
                if (myCharacter && myCharacter.characterType == CharacterType.Baby)
                {
                    GameMode.ScorePointPartyPoints(myCharacter, slidePoints, partyMessage);
                }

                CharacterHit(hitCharacter);
            }

            else
            {
                CleaningTrigger t = other.GetComponent<CleaningTrigger>();

                if (t)
                {
                    t.PlayCleanEffect();

                    // Cleaning points go to the holder of the trigger's item, not to this
                    // collider's owner.
                    Clean(t.MyItem.myCharacter);
                }
            }
        }

        /// <summary>
        /// Empty here; subclasses such as FireSpray react to hits by overriding it.
        /// </summary>
        protected virtual void CharacterHit(Character hit)
        {

        }
    }
}
