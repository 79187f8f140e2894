/*
 * A box trigger that is enabled for 25 seconds once EndSmoke is called. During that window, each
 * collider entering it whose root object carries a Daddy of type Daddy is put into smoke through
 * SetUpInSmoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
	public class SmokeGrenadeTrigger : MonoBehaviour
	{
		public BoxCollider smokegrenadeTrigger;

		public void OnTriggerEnter(Collider col)
		{
			CheckCharacterHit(col);
		}

		public void EndSmoke()
		{
			smokegrenadeTrigger.enabled = true;
			StartCoroutine(EndSmokeTimer());
			Debug.Log("Start");
		}

		public IEnumerator EndSmokeTimer()
		{
			yield return new WaitForSeconds(25);
			smokegrenadeTrigger.enabled = false;
			Debug.Log("Finished");
		}

		public void CheckCharacterHit(Collider col)
		{
			// Looks at the root object so that a hit on any child collider of the character is
			// found.
			var daddyColliderPart = col.transform.root.GetComponent<Daddy>();
			if (!daddyColliderPart)
			{
				return;
			}


			if (daddyColliderPart.characterType == CharacterType.Daddy)
			{
				daddyColliderPart.SetUpInSmoke();
			}
		}


	}
}
