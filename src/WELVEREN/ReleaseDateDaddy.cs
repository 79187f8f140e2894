/*
 * Scales a sign up when a Daddy character enters this object's trigger, and back down when one
 * leaves, by animating the sign's local scale in coroutines. The trigger callbacks check the
 * enlarged flag before starting ScaleUp or ScaleDown. Each coroutine flips that flag on its first
 * step, so a repeated entry while the sign is enlarged starts nothing.
 */
using UnityEngine;
using System.Collections;

namespace WELVEREN
{
    public class ReleaseDateDaddy : WELVERENObject
    {
        [Homebrew.Foldout("Cushion Properties", false)]
        public Vector3 shrunkSize;
        [Homebrew.Foldout("Cushion Properties", false)]
        public Vector3 enlargedSize;

        public float DownTimeScale = 0.1f;
        public float UpTimeScale = 0.1f;

        public bool enlarged;
        public Transform sign;
        

        protected override void Awake()
        {
            base.Awake();

            // Awake replaces both inspector values: the shrunk size is read from the sign's scale
            // in the scene, and the enlarged size is fixed here.
            shrunkSize = sign.transform.localScale;
            enlargedSize = new Vector3(0.01f, 0.008f, 0.001f);
        }

        protected override void Start()
        {

        }

        public void OnTriggerEnter(Collider other)
        {
            
            // Colliders without a CharacterCollider are ignored.
            if (other.transform.GetComponent<CharacterCollider>() == null)
                return;

            if (other.transform.GetComponent<CharacterCollider>().GetCharacter().characterType == CharacterType.Daddy)
            {
                if (!enlarged)
                {
              
                    StartCoroutine("ScaleUp");
               
                }
            }
        }

        public void OnTriggerExit(Collider other)
        {
            if (other.transform.GetComponent<CharacterCollider>() == null)
                return;

            if (other.transform.GetComponent<CharacterCollider>().GetCharacter().characterType == CharacterType.Daddy)
            {
                if (enlarged)
                {
                  
                    StartCoroutine("ScaleDown");
                }
            }
        }
        
        IEnumerator ScaleUp()
        {
            float progress = 0;
            enlarged = true;
            // Progress grows by deltaTime times DownTimeScale. With 0.1 it rises 0.1 per second,
            // so the growth takes about 10 seconds at any frame rate.
            while(progress <= 1)
            {
                sign.transform.localScale = Vector3.Lerp(shrunkSize, enlargedSize, progress);
                progress += Time.deltaTime * DownTimeScale;
                yield return null;
            }
            // The last Lerp in the loop can stop short of 1, so the end size is set exactly here.
            sign.transform.localScale = enlargedSize;
        }

        IEnumerator ScaleDown()
        {
            float progress = 0;
            enlarged = false;
            while(progress <= 1)
            {
                sign.transform.localScale = Vector3.Lerp(enlargedSize, shrunkSize, progress);
                progress += Time.deltaTime * UpTimeScale;
                yield return null;
            }
            sign.transform.localScale = shrunkSize;
        }
    }
}
