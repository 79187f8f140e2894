/*
 * Applies the chosen render mode to the assigned canvas once, at Start.
 */
using UnityEngine;

public class SetRenderMode : MonoBehaviour
{
    public Canvas toSet;
    public RenderMode mode;

    void Start()
    {
        toSet.renderMode = mode;
    }
}
