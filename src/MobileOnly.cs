/*
 * Hides its GameObject as soon as it starts, on every platform.
 */
using UnityEngine;

public class MobileOnly : MonoBehaviour
{
	void Start ()
	{
		gameObject.SetActive(false);
	}
}
