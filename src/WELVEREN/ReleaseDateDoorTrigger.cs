/*
 * Grows one of two signs while a character's main collider is inside the trigger, and shrinks it
 * on exit: a Baby drives the lower sign and a Daddy the upper. Both coroutines take a sign number,
 * 1 for lower and 2 for upper. They lerp that sign's local scale between the inspector sizes and
 * set the single shared enlarged flag as they begin. Because one flag covers both signs, while
 * either sign is enlarged another character's entry starts no scaling.
 */
using UnityEngine;
using System.Collections;

namespace WELVEREN
{
    public class ReleaseDateDoorTrigger : MonoBehaviour
    {
        [Homebrew.Foldout("Cushion Properties", false)]
        public Vector3 shrunkSize;
        [Homebrew.Foldout("Cushion Properties", false)]
        public Vector3 enlargedSize;

        public float DownTimeScale = 1;
        public float UpTimeScale = 1;

        /// <summary>
        /// Set true at the start of any ScaleUp and false at the start of any ScaleDown, whichever
        /// sign it drives.
        /// </summary>
        public bool enlarged;
        public Transform upperSign;
        public Transform lowerSign;

        /// <summary>
        /// Awake does nothing, so shrunkSize and enlargedSize come only from the inspector.
        /// </summary>
        private void Awake()
        {
            
        }

        public void OnTriggerEnter(Collider other)
        {
            CharacterCollider cc = other.transform.GetComponent<CharacterCollider>();

            // Unity's bool conversion rejects a missing CharacterCollider. Only the Main collider
            // type counts, so a character's other colliders start nothing.
            if (cc && cc.colliderType == CharacterColliderType.Main)
            {
                if (cc.GetCharacter().characterType == CharacterType.Baby)
                {
                 
                    if (!enlarged)
                    {
                        
                        StartCoroutine(ScaleUp(1));
                    }
                }

                if (cc.GetCharacter().characterType == CharacterType.Daddy)
                {

                    if (!enlarged)
                    {
                   
                        StartCoroutine(ScaleUp(2));
                    }
                }
            }
        }

        public void OnTriggerExit(Collider other)
        {
            CharacterCollider cc = other.transform.GetComponent<CharacterCollider>();

            if (cc && cc.colliderType == CharacterColliderType.Main)
            {
                if (cc.GetCharacter().characterType == CharacterType.Baby)
                {
      
                    if (enlarged)
                    {

                        StartCoroutine(ScaleDown(1));
                    }
                }

                if (cc.GetCharacter().characterType == CharacterType.Daddy)
                {
   
                    if (enlarged)
                    {
                       
                        StartCoroutine(ScaleDown(2));
                    }
                }
            }
        }
        /// <summary>
        /// A sign number other than 1 or 2 still sets enlarged but scales nothing.
        /// </summary>
        IEnumerator ScaleUp(int signNumber)
        {
            Debug.Log(signNumber);
            float progress = 0;
            enlarged = true;
            if (signNumber == 1) {
                while (progress <= 1)
                {
                    lowerSign.transform.localScale = Vector3.Lerp(shrunkSize, enlargedSize, progress);
                    // With the default scale of 1, progress rises 1 per second, so a sign grows in
                    // about one second.
                    progress += Time.deltaTime * DownTimeScale;
                    yield return null;
                }
                // Snaps to the exact end size, since the last Lerp may stop short of 1.
                lowerSign.transform.localScale = enlargedSize;
            }
            if (signNumber == 2) {
                while (progress <= 1)
                {
                    upperSign.transform.localScale = Vector3.Lerp(shrunkSize, enlargedSize, progress);
                    progress += Time.deltaTime * DownTimeScale;
                    yield return null;
                }
                upperSign.transform.localScale = enlargedSize;
            }
        }

        IEnumerator ScaleDown(int signNumber)
        {
            Debug.Log(signNumber);
            float progress = 0;
            enlarged = false;
            if (signNumber == 1) {
                while (progress <= 1)
                {
                    lowerSign.transform.localScale = Vector3.Lerp(enlargedSize, shrunkSize, progress);
                    // Shrinking advances by UpTimeScale instead of DownTimeScale.
                    progress += Time.deltaTime * UpTimeScale;
                    yield return null;
                }
                lowerSign.transform.localScale = shrunkSize;
            }
            if (signNumber == 2) {
                while (progress <= 1)
                {
                    upperSign.transform.localScale = Vector3.Lerp(enlargedSize, shrunkSize, progress);
                    progress += Time.deltaTime * UpTimeScale;
                    yield return null;
                }
                upperSign.transform.localScale = shrunkSize;
            }
        }
    }
}
