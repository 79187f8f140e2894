using UnityEngine;

public class RenderReflectionSource : MonoBehaviour
{
    public delegate void OnMyPreCull(Camera cam);

    public static OnMyPreCull onPreCull;

    private Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
    }

    /// <summary>
    /// Raises the static event for each camera carrying this component, just before it culls.
    /// </summary>
    void OnPreCull()
    {
        onPreCull?.Invoke(cam);
    }
}
