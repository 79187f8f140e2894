/*
 * Sets the Canvas on this object to the chosen sorting order at Awake.
 */
using UnityEngine;

public class SetRenderOrder : MonoBehaviour
{
    public int order = 50;

    private void Awake()
    {
        GetComponent<Canvas>().sortingOrder = order;
    }
}
