/*
 * Each physics step while the chipper is on, gathers up to ten colliders inside a box matching
 * this transform's position, rotation and scale on the toCast layers, and sends Chip to all
 * clients for each eligible item. An item is eligible only if it is owned locally, not disabled,
 * destructible, not a Daddy, not the chipper itself and not a dead character, so only the owner
 * triggers chipping. A character earns partyBasePoints + babyChippedPoints for itself (255 by
 * default), an Edible earns the base plus its eat points for lastCharacter, and anything else
 * earns the base.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class WoodChipperZone : MonoBehaviour
	{
		private void FixedUpdate()
		{
			if (this.myChipper.IsOn)
			{
				// Half extents of half the lossy scale make the box a unit cube scaled by this
				// transform. Hits beyond the array's ten slots are not returned.
				int num = Physics.OverlapBoxNonAlloc(base.transform.position, base.transform.lossyScale * 0.5f, this.collidersHit, base.transform.rotation, this.toCast);
				for (int i = 0; i < num; i++)
				{
					Item componentInParent = this.collidersHit[i].GetComponentInParent<Item>();
					if (componentInParent != null && componentInParent != this.myChipper && componentInParent.phoView.IsMine && componentInParent.GetItemState() != Item.ItemState.DISABLED && componentInParent.CanBeDestroyed && !(componentInParent is Daddy))
					{
						if (componentInParent is Character)
						{
							if ((componentInParent as Character).dead)
							{
								continue;
							}
							GameMode.ScorePointPartyPoints(componentInParent as Character, this.partyBasePoints + this.babyChippedPoints, this.babyChippedMessage);
						}
						else if (componentInParent is Edible)
						{
							GameMode.ScorePointPartyPoints(componentInParent.lastCharacter, this.partyBasePoints + (componentInParent as Edible).CalculateEatPoints(), this.pointsMessage);
						}
						else
						{
							GameMode.ScorePointPartyPoints(componentInParent.lastCharacter, this.partyBasePoints, this.pointsMessage);
						}
						this.myChipper.phoView.RPC("Chip", RpcTarget.All, new object[]
						{
							componentInParent.phoView.ViewID
						});
					}
				}
			}
		}

		[SerializeField]
		private WoodChipper myChipper;

		[SerializeField]
		private LayerMask toCast;

		[SerializeField]
		[FoldoutAttribute("Debug", false)]
		private Collider[] collidersHit = new Collider[10];

		[SerializeField]
		[FoldoutAttribute("Point Party", false)]
		private string babyChippedMessage = "Bye Bye Baby";

		[SerializeField]
		[FoldoutAttribute("Point Party", false)]
		private int babyChippedPoints = 250;

		[FoldoutAttribute("Point Party", false)]
		[SerializeField]
		private int partyBasePoints = 5;

		[FoldoutAttribute("Point Party", false)]
		[SerializeField]
		private string pointsMessage = "";
	}
}
