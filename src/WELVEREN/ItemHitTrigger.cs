/*
 * Routes hit-trigger hits to the owning item. It also switches the item's own colliders off while
 * the raycast coroutine runs, and back on when the trigger deactivates.
 */
using UnityEngine;
using System.Collections;

namespace WELVEREN
{
	public class ItemHitTrigger : HitTrigger
	{
		public Item myItem;
        protected override void Triggered(CharacterCollider c, Collider other, Vector3 hitPoint)
        {
            // Only character hits run the base handling; any other collider goes straight to the
            // item's collider overload.
            if (c != null)
            {
				base.Triggered(c, other, hitPoint);
                myItem.OnHitTriggerEntered(c, hitPoint);
            }
            else
            {
                myItem.OnHitTriggerEntered(other, hitPoint);
            }
		}

		protected override IEnumerator Raycastarino()
		{
			myItem.colliders.Deactivate();
			yield return base.Raycastarino();
		}

		public override void Deactivate()
		{
			base.Deactivate();
			myItem.colliders.Activate();
		}
	}
}
