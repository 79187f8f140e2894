/*
 * Shares a sprite array through a static instance set by the first component to wake.
 */
using UnityEngine;

public class IconData : MonoBehaviour
{
    public static IconData instance;

    public Sprite[] icons;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }
}
