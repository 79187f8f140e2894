/*
 * Keeps a single instance that persists across scene loads; any later copy destroys its own
 * GameObject at once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using LightShaft.Scripts;
using TMPro;
using WELVEREN;

public class Development : MonoBehaviour
{
	public static Development instance;

	void Awake()
	{
		if (instance == null)
        {
			instance = this;
			DontDestroyOnLoad(gameObject);
        }
		else
        {
			DestroyImmediate(gameObject);
        }
    }
}
