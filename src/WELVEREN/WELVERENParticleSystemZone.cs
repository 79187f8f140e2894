/*
 * Wraps one ParticleSystem together with a list of particle colliders. Play and Stop drive the
 * system, and SetCharacter hands a single owner to every collider in the list so their hits and
 * points credit that character.
 */
using UnityEngine;

namespace WELVEREN
{
    public class WELVERENParticleSystemZone : MonoBehaviour {

        //Particle colliders
        public WELVERENParticleCollider[] particleColliders;
        //Particle that I want to in charge of everything
        public ParticleSystem toPlay;
        //My character
        private Character myCharacter;

        public void Play()
        {
            toPlay.Play();
        }
        public void Stop()
        {
            toPlay.Stop();
        }
        public void SetCharacter(Character c)
        {
            myCharacter = c;

            for (int i = 0; i < particleColliders.Length; i++)
            {
                particleColliders[i].SetCharacter(myCharacter);
            }
        }
    }
}
