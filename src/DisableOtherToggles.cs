/*
 * Sets each listed toggle off; the array must be assigned and hold no null entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableOtherToggles : MonoBehaviour
{
	public Toggle[] others;

	public void DisableOthers()
	{
		for(int i = 0; i < others.Length; i++)
		{
			others[i].isOn = false;
		}
	}
}
