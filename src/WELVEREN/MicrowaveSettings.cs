/*
 * Accumulates microwave exposure until it reaches microwaveTime. For example, a time of 2 with
 * additions of 0.5 reports done on the fourth call.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace WELVEREN
{
	[System.Serializable]
	public class MicrowaveSettings
	{
		public bool isMicrowaveable;
		[Header("Time it takes to microwave(in microwave time)")]
		public float microwaveTime = 2;
		private float currentMicrowaveAmount;

		public void ResetMicroAmount()
		{
			currentMicrowaveAmount = 0;
		}

		public void AddToMicrowave(float amount)
		{
			currentMicrowaveAmount += amount;
		}

		public bool IsMicrowaved()
		{
			return currentMicrowaveAmount >= microwaveTime;
		}
	}
}
