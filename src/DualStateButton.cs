/*
 * Flips between two groups of objects on each SwitchState call. The first call hides state1 and
 * shows state2, the next reverses it, and so on.
 */
using UnityEngine;

public class DualStateButton : MonoBehaviour
{
	public GameObject[] state1;
	public GameObject[] state2;

	private bool firstState = true;

	public void SwitchState()
	{
		if(firstState)
		{
			for(int i = 0; i < state1.Length; i++)
			{
				state1[i].SetActive(false);
			}

			for(int i = 0; i < state2.Length; i++)
			{
				state2[i].SetActive(true);
			}
		}
		else
		{
			for(int i = 0; i < state1.Length; i++)
			{
				state1[i].SetActive(true);
			}

			for(int i = 0; i < state2.Length; i++)
			{
				state2[i].SetActive(false);
			}
		}

		firstState = !firstState;
	}
}
