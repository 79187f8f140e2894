/*
 * Runs a timed camera path as a coroutine lasting pathTime seconds. The forward run reports
 * waypoint 0 through the virtual OnWayPointChanged hook before waiting; the reversed run only
 * waits. Subclasses override the hook to react to waypoints, and each Play call starts a separate
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
	public class WELVEREN_CameraPath : MonoBehaviour
	{
		public float pathTime;

		public float startFov = 60;
		public float endFov = 60;
		
		public void PlayPath()
		{
			StartCoroutine(PlayPathIE());
		}

		IEnumerator PlayPathIE()
		{
			float timer = 0;

			
			OnWayPointChanged(0);

			// Counts up by frame time until pathTime has passed; with pathTime 0 the loop body
			// never runs.
			while (timer < pathTime)
			{
				timer += Time.deltaTime;
				
				yield return null;
			}
		}

		/// <summary>
		/// Empty hook called with the new waypoint index; subclasses add the behavior.
		/// </summary>
		protected virtual void OnWayPointChanged(int newPoint)
        {

        }

		public void PlayPathReversed()
		{
			StartCoroutine(PlayPathReversedIE());
		}

		IEnumerator PlayPathReversedIE()
		{
			float timer = 0;

			while (timer < pathTime)
			{
				timer += Time.deltaTime;

				yield return null;
			}
		}

		
	}
}
