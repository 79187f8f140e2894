/*
 * Holds a sort order number, 1 by default, editable in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetCanvasRenderOrder : MonoBehaviour
{
    public int order = 1;

    void Awake()
    {
        
    }

}
