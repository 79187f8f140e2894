/*
 * Detects what an attack object hits, either through a physics trigger or a forward raycast run
 * from a coroutine. Activate must come first, because it records the owning character, and hits on
 * that owner are skipped. Each hit goes to Triggered. The base Triggered deactivates the object,
 * and subclasses override it to act on the hit before calling base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace WELVEREN
{
    public class HitTrigger : MonoBehaviour
    {
        public enum Type { Trigger, Raycast }
        public Type type = Type.Trigger;
        /// <summary>
        /// An int converts to a LayerMask as a bitmask, so 12 selects layers 2 and 3.
        /// </summary>
        public LayerMask layers = 12;
        public float rayDistance = 0.5f;
        /// <summary>
        /// The raycast repeats only after the object has moved at least this far since the last
        /// cast.
        /// </summary>
        public float distanceCheck = 0.5f;
        protected Character myCharacter;
        private Coroutine raycastRoutine;
        private RaycastHit hit;
        private Vector3 prevPosition;
        public void Activate(Character user)
        {
            gameObject.SetActive(true);
            myCharacter = user;
            // The null check stops a second coroutine from starting when Activate is called again
            // while one is already running.
            if (type == Type.Raycast && raycastRoutine == null)
            {
                raycastRoutine = StartCoroutine(Raycastarino());
            }
        }
        protected virtual IEnumerator Raycastarino()
        {
            while (true)
            {
                // prevPosition starts at the origin. The first cast therefore happens once the
                // object is at least distanceCheck away from the world origin.
                if (Vector3.Distance(prevPosition, transform.position) >= distanceCheck)
                {
                    prevPosition = transform.position;
                    if (Physics.Raycast(transform.position, transform.forward, out hit, rayDistance, (int)layers))
                    {
                        CharacterCollider colli = hit.collider.GetComponent<CharacterCollider>();
                        Debug.Log(hit.collider.gameObject.name + "hit: " + hit.collider.gameObject.layer.ToString());
                        // A non-character hit reaches Triggered with a null CharacterCollider. A
                        // character hit is skipped if it belongs to myCharacter.
                        if (colli)
                        {
                            if (colli.GetCharacter() != myCharacter)
                            {
                                Triggered(colli, hit.collider, hit.point);
                            }
                        }
                        else
                        {
                            Triggered(null, hit.collider, hit.point);
                        }
                    }
                }
                yield return null;
            }
        }
        public virtual void Deactivate()
        {
            if (raycastRoutine != null) { StopCoroutine(raycastRoutine); raycastRoutine = null; }
            gameObject.SetActive(false);
        }
        private void OnTriggerEnter(Collider other)
        {
            if (type == Type.Trigger)
            {
                CharacterCollider coll = other.GetComponent<CharacterCollider>();
                if (coll && coll.GetCharacter() != myCharacter)
                {
                    Debug.Log("Hit " + coll.gameObject.name);
                    // The hit point passed is the collider's transform position, not a contact
                    // point.
                    Triggered(coll, other, coll.transform.position);
                }
            }

        }
        /// <summary>
        /// Deactivating here means each Activate yields at most one hit.
        /// </summary>
        protected virtual void Triggered(CharacterCollider c, Collider other, Vector3 hitPoint)
        {
            Deactivate();
        }
    }
}
