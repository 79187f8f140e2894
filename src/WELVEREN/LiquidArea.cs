/*
 * Launches a blob of liquid upward and grows it to a small random size. It then enables its
 * collider and jiggle, and makes its rigidbody kinematic once physics puts it to sleep. A
 * character touching the trigger shrinks it away and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FIMSpace.Jiggling;

namespace WELVEREN
{
    public class LiquidArea : MonoBehaviour
    {
        FJiggling_Active jiggle;
        Rigidbody rb;
        public Collider col;

        public float shootPower = 8f;
        public int team = -1;
        
        public void Start()
        {
            jiggle = GetComponentInChildren<FJiggling_Active>();
            rb = GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.AddForce(transform.up*shootPower, ForceMode.Impulse);

            StartCoroutine(Grow());
        }

        IEnumerator Grow()
        {
            var timer = 0f;
            // timer rises by ten per second, so growing to a size of 0.05 to 0.1 takes a tenth of
            // a second.
            var scale = Random.Range(0.05f, 0.1f);
            var target = new Vector3(scale,scale,scale);
            while (timer < 1f)
            {
                transform.localScale = Vector3.Lerp(Vector3.zero, target, timer);
                timer += Time.deltaTime*10;
                yield return null;
            }
            col.enabled = true;
            jiggle.enabled = true;
            StartCoroutine(DisableRBOnSleep());
        }

        IEnumerator Shrink()
        {
            var timer = 0f;
            while (timer < 1f)
            {
                // Lerps from the current scale each frame, so it shrinks fast at first and then
                // slows; timer reaches 1 after about ten seconds.
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, timer);
                timer += Time.deltaTime*0.1f;
                yield return null;
            }

            gameObject.SetActive(false);
            jiggle.enabled = false;
        }

        public void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<CharacterCollider>())
            {
                StartCoroutine(Shrink());
            }
        }

        IEnumerator DisableRBOnSleep()
        {
            while (!rb.IsSleeping())
            {
                yield return null;
            }
            // Made kinematic once at rest, so the puddle no longer moves under physics.
            rb.isKinematic = true;
        }
    }
}
