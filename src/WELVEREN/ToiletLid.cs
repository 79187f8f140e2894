/*
 * A Door variant for either the lid or the seat of a toilet, linked to its partner part through
 * `other`. Each interaction start scores one party point for opening or closing it. Detection
 * hides the lid when both parts are open, and the seat when both are closed.
 */
using Photon.Pun;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
	public class ToiletLid : Door
	{
		public enum LidType
		{
			Lid,
			Seat
		}

		/// <summary>
		/// Separate from Door's private fields of the same names.
		/// </summary>
		private float canScoreNextTime;

		private float scoreCooldown = 0.05f;

		private string openToilet = "Open Toilet";
		private string closeToilet = "Close Toilet";

		[Foldout("Toilet Lid Properties")]
		[SerializeField]
		private LidType lidType;

		private int toiletPoints = 1;

		[SerializeField]
		[Foldout("Toilet Lid Properties")]
		private ToiletLid other;

		public override bool IsDetectableByCharacter(Character detector)
		{
			// Both open hides only the lid; both closed hides only the seat; mixed states defer to
			// Door.
			if (doorState == DoorState.Open && other.doorState == DoorState.Open)
			{
				if (lidType == LidType.Lid)
				{
					return false;
				}
			}
			else if (doorState == DoorState.Closed && other.doorState == DoorState.Closed &&
			         lidType == LidType.Seat)
			{
				return false;
			}

			return base.IsDetectableByCharacter(detector);
		}

		protected override void EnterInteractingState()
		{
			base.EnterInteractingState();

			// Scores at interaction start, before the door moves; neither call changes doorState,
			// so only one branch fires.
			if (doorState == DoorState.Open)
			{
				ToiletClose();
			}

			if (doorState == DoorState.Closed)
			{
				ToiletOpen();
			}
		}

		public void ToiletOpen()
		{
			// Example: calls at 1.00 s and 1.03 s score once, since the 0.05 s cooldown blocks the
			// second.
			if (Time.time < canScoreNextTime)
				return;

			GameMode.ScorePointPartyPoints(Interacting, toiletPoints, openToilet);

			canScoreNextTime = Time.time + scoreCooldown;
		}

		public void ToiletClose()
		{
			if (Time.time < canScoreNextTime)
				return;

			GameMode.ScorePointPartyPoints(Interacting, toiletPoints, closeToilet);

			canScoreNextTime = Time.time + scoreCooldown;
		}
	}
}
