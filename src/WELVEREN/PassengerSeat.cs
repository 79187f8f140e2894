/*
 * Makes a passenger seat that the driver of the linked driver's seat cannot detect. Entering calls
 * Interact on the passenger door if it is open, and every controlling update resets the
 * passenger's local transform. ClearDoor drops the door reference.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
	public class PassengerSeat : Vehicle
	{
		[Header("Setup")]
		[SerializeField][FoldoutAttribute("Passenger Seat", false)]
		protected Vehicle driversSeat;
		[FoldoutAttribute("Passenger Seat", false)]
		[Header("Optional")]
		[SerializeField]
		protected Door passengerDoor;

		public override bool IsDetectableByCharacter(Character detector)
		{
			// driversSeat must be assigned, because it is dereferenced on every detection check.
			if (detector == driversSeat.GetCharacter())
			{
				return false;
			}

			return base.IsDetectableByCharacter(detector);
		}

		protected override void UpdateControllingState()
		{
			base.UpdateControllingState();
			GetCharacter().transform.LocalReset();
		}

		protected override void EnterControllingState()
		{
			if (passengerDoor && passengerDoor.GetDoorState() == Door.DoorState.Open)
				passengerDoor.Interact(myCharacter);

			base.EnterControllingState();
		}

		public void ClearDoor()
		{
			if (passengerDoor != null)
				passengerDoor = null;
		}
	}
}
