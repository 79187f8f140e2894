/*
 * Each frame scales this transform with the health of the character owning the parent CharacterUI,
 * e.g. health 100 gives 0.9 and 50 gives 0.45.
 */
using UnityEngine;

namespace WELVEREN
{
    public class HeartScale : MonoBehaviour {

        Character myCharacter;
        void Start () {

            myCharacter = gameObject.GetComponentInParent<CharacterUI>().Character;

        }

        void Update () {
            transform.localScale = Vector3.one * (myCharacter.stats.health * .01f * .9f);

        }
    }
}
