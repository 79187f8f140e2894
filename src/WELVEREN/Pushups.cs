/*
 * Keeps the base trigger and timer behaviour unchanged and only logs a message when the move
 * starts and when it finishes.
 */
using Photon;
using ExitGames.Client.Photon;
using UnityEngine;

namespace WELVEREN
{
	public class Pushups : SpecialMove
	{
		protected override void UseSpecialMove()
		{
			base.UseSpecialMove();
			Debug.Log("Doing pushups!");
		}

		protected override void MoveFinished()
		{
			base.MoveFinished();
			Debug.Log("Pushups complete.");
		}
	}
}
