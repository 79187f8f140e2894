using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class ColliderGizmo : MonoBehaviour
{
	public void Awake()
    {
		if (!Application.isPlaying)
        {
			return;
        }
    }
}
