/*
 * Picking up a lid detaches it: the box is told the lid is gone, the lid is moved under the room
 * and its joint is destroyed before the normal pickup runs.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
	public class Lid : Edible
	{
		[FoldoutAttribute("Lid Stuff", false)]
		public Box box;
		[FoldoutAttribute("Lid Stuff", false)]
		public FixedJoint joint;

		public override void PickUp(int characterId)
		{
			box.RemoveLid();
			SetRoomAsParent();
			Destroy(joint);
			base.PickUp(characterId);
		}
	}
}
