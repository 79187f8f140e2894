/*
 * Holds a screen index, 2 by default, and an object to deactivate, both set in the Inspector.
 */
using UnityEngine;

public class ActiveOnCertainScreen : MonoBehaviour
{
    public int screen = 2;
    public GameObject toDeactivate;
}
