/*
 * Pulls characters toward the zone on entry and then lifts them upward every physics step while
 * they stay inside, with a particle effect that runs only while the component is enabled.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class AirZone : EffectZone
    {
        [SerializeField][Foldout("Properties", false)]
        float airForce = 5000f;
        [Foldout("Optional", false)]
        [SerializeField]
        ParticleSystem air;

        void OnEnable()
        {
            air.Play();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            air.Stop();
        }

        protected override void OnCharacterEntered(Character entered)
        {
            base.OnCharacterEntered(entered);
            // The impulse points from the character's center to the zone origin and is not
            // normalized, so a character entering 3 units from the origin gets an impulse three
            // times larger than one entering 1 unit away.
            entered.AddForce(transform.position - entered.Center().position, ForceMode.Impulse);
        }

        void FixedUpdate()
        {
            // Each physics step the occupant goes to ragdoll and is pushed up; with the default
            // 0.02 s fixed step the value passed is 5000 * 0.02 = 100.
            for(int i = 0; i < inTheZone.Count; i++)
            {
                InTheZone[i].ragdoll.Play(3f);
                inTheZone[i].AddForce(Vector3.up * airForce * Time.fixedDeltaTime, ForceMode.Acceleration);
            }
        }
    }
}
