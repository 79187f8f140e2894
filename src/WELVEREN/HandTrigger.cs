/*
 * Drives a character's hand hit-box for two attacks. ActivateTrigger picks a type and starts a
 * coroutine that plays an animation and enables the sphere trigger for a timed window.
 * OnTriggerEnter sends hits made during a Knockout to PunchTriggerEvent. Any type other than None
 * blocks new activations until the coroutine or a landed hit resets it. A landed punch pushes the
 * struck body part, detaches and plays the effect, and starts SlowMo, which later reattaches the
 * effect and clears hit.
 */
using System.Collections;
using UnityEngine;

namespace WELVEREN
{
	public class HandTrigger : MonoBehaviour
    {
        public enum Type
        {
            None,
            Knockout,
            DaddyDive,
        }

        /// <summary>
        /// None means idle; any other value means an attack is running, and ActivateTrigger then
        /// ignores new requests.
        /// </summary>
        [HideInInspector] public Type type;
        [HideInInspector] public Character myCharacter;
        [HideInInspector] public SphereCollider trigger;
        public ParticleSystemArray punchEffect;
        Character target;
        /// <summary>
        /// Set when a hit lands and cleared only at the end of SlowMo, so one slow-motion window
        /// allows one hit.
        /// </summary>
        bool hit;
        /// <summary>
        /// Kept so that a landed punch can stop the rest of the timed window.
        /// </summary>
        Coroutine attackRoutine;

		void Awake()
		{
			// Requires a Character in the parents and a SphereCollider on this object; the trigger
			// starts disabled so that it detects contact only during attack windows.
			myCharacter = GetComponentInParent<Character>();
			myCharacter.handTrigger = this;
			trigger = GetComponent<SphereCollider>();
			trigger.enabled = false;

		}

		public void ActivateTrigger(Type newType)
        {
            if (type != Type.None)
            {
                return;
            }

            type = newType;			
			attackRoutine = StartCoroutine(ActivateTriggerIEnumerator());
		}

		/// <summary>
		/// DaddyDive reads target, so that attack must be started through this overload.
		/// </summary>
		public void ActivateTrigger(HandTrigger.Type newType, Character newTarget)
		{
            if (type != Type.None)
            {
                return;
            }

			type = newType;
            target = newTarget;
            attackRoutine = StartCoroutine(ActivateTriggerIEnumerator());
		}

		IEnumerator ActivateTriggerIEnumerator()
        {
            switch (type)
            {
                case Type.Knockout:
                    myCharacter.animController.SetTrigger("RightPunch");
                    // Knockout timing: a 0.4 s wind-up, then a 0.4 s active window, 0.8 s in all.
                    yield return new WaitForSeconds(0.4f);
                    trigger.enabled = true;
                    yield return new WaitForSeconds(0.4f);
                    trigger.enabled = false;
                    break;
                case Type.DaddyDive:
                    {
                        myCharacter.animController.SetTrigger("DaddyDive");
                        yield return new WaitForSeconds(0.1f);
                        trigger.enabled = true;
                        // The loop ends after 0.8 s or as soon as a hit disables the trigger.
                        // Using the growing timer as the Lerp factor closes a larger share of the
                        // gap each frame; at a timer of 0.4, the character moves 40% of the
                        // remaining way that frame.
                        float timer = 0;
                        Vector3 targetPoint = target.transform.position; 
                            // The target point is flattened to the character's height so that the
                            // dive stays horizontal.
                            targetPoint.y = myCharacter.transform.position.y;
                        while(timer < 0.8f && trigger.enabled)
                        {
                            myCharacter.transform.position = Vector3.Lerp(myCharacter.transform.position, targetPoint + myCharacter.transform.forward * 0.1f, timer);
                            // The character turns toward the target only during the first 0.5 s.
                            if(timer < 0.5f)
                            {
                                myCharacter.transform.rotation = Quaternion.Lerp(myCharacter.transform.rotation, Quaternion.LookRotation(targetPoint - myCharacter.transform.position), timer);
                            }

                            timer += Time.deltaTime;
                            yield return null;               
                        }

                        // Runs once the loop ends, whether it timed out or the trigger was
                        // disabled. The effect is parented to HierarchyManager.Effects so that it
                        // stops following the hand.
                        punchEffect.Play(false);
                        punchEffect.particles[0].transform.parent = HierarchyManager.Effects;
                        target.bodyParts.ragdollRoot.AddForce(myCharacter.bodyParts.ragdollRightHand.velocity * 5, ForceMode.VelocityChange);
                        // Only the owning client sends the drop RPC, so the item is dropped once
                        // across clients.
                        if(myCharacter.phoView.IsMine && target.inventory.curItem)
                        {
                            target.inventory.curItem.phoView.RPC("DropRPC", Photon.Pun.RpcTarget.All);
                        }
                        trigger.enabled = false;
                        break;
                    }
            }

            // Not reached if PunchTriggerEvent stops this coroutine, which is why that method
            // resets type itself.
            type = Type.None;
            yield break;
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so 0.25 s at a quarter speed lasts about 1 s of real
        /// time. fixedDeltaTime is scaled by the same factor so that physics keeps pace, and the
        /// later ×4 restores it.
        /// </summary>
        IEnumerator SlowMo()
        {
            Time.timeScale = 0.25f;
            Time.fixedDeltaTime *= 0.25f;

            yield return new WaitForSeconds(0.25f);
            Time.timeScale = 1;
            Time.fixedDeltaTime *= 4;

            punchEffect.particles[0].transform.parent = transform;
			punchEffect.particles[0].transform.LocalReset();

			hit = false;
        }

		private void PunchTriggerEvent(CharacterCollider characterCollider)
		{
            // The Main collider is ignored; only the other body-part colliders count as hits.
            if (characterCollider.colliderType == CharacterColliderType.Main)
            {
                return;
            }

            if (characterCollider.GetCharacter().characterType == CharacterType.Daddy)
            {
                if (hit)
                {
                    return;
                }

                // Started on myCharacter rather than on this component.
                myCharacter.StartCoroutine(SlowMo());
                hit = true;
                punchEffect.Play(false);
                punchEffect.particles[0].transform.parent = HierarchyManager.Effects;
                // VelocityChange ignores mass, so the part gains 25 times the hand's velocity.
                characterCollider.rb.AddForce(myCharacter.bodyParts.ragdollRightHand.velocity * 25, ForceMode.VelocityChange);

                // Stopping the routine skips its own reset, so the trigger and type are cleared
                // just below.
                if (attackRoutine != null)
                {
                    StopCoroutine(attackRoutine);
                    attackRoutine = null;
                }

                trigger.enabled = false;
                type = Type.None;
            }
        }

        /// <summary>
        /// Counterpart for Baby targets: a force of 5 times the hand's velocity, and on the owning
        /// client an item drop plus a ragdoll RPC sent to all clients.
        /// </summary>
        private void DaddyDiveTriggerEvent(CharacterCollider characterCollider)
        {
            if (characterCollider.colliderType == CharacterColliderType.Main)
            {
                return;
            }

			if (characterCollider.GetCharacter().characterType == CharacterType.Baby)
			{
				if (hit)
				{
					return;
				}

				myCharacter.StartCoroutine(SlowMo());
				hit = true;
				punchEffect.Play(false);
				punchEffect.particles[0].transform.parent = HierarchyManager.Effects;
				characterCollider.rb.AddForce(myCharacter.bodyParts.ragdollRightHand.velocity * 5, ForceMode.VelocityChange);

				if (myCharacter.phoView.IsMine)
				{
                    if (characterCollider.GetCharacter().inventory.curItem)
                    {
                        characterCollider.GetCharacter().inventory.curItem.phoView.RPC("Drop", Photon.Pun.RpcTarget.All);
                    }                    
                    characterCollider.GetCharacter().phoView.RPC("SetRagdollState", Photon.Pun.RpcTarget.All, Ragdoll.RagdollState.Ragdolling);
				}
				trigger.enabled = false;
				type = Type.None;
			}
		}

        void OnTriggerEnter(Collider other)
        {
            CharacterCollider characterCollider = other.GetComponent<CharacterCollider>();

            if(characterCollider == null)
            {
                return;
            }

            // Ignores the attacker's own colliders.
            if(characterCollider.GetCharacter() == myCharacter)
            {
                return;
            }

            // Only Knockout is routed here; the other types take no action on contact.
            switch (type)
            {
                case Type.Knockout:
                    PunchTriggerEvent(characterCollider);
                    break;
                
            }
        }
    }
}
