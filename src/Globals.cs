/*
 * Keeps a single instance that persists across scene loads; any later copy destroys its own
 * GameObject at once in Awake.
 */
using UnityEngine;
using LightShaft.Scripts;
using WELVEREN;

public class Globals : MonoBehaviour
{
    public static Globals instance;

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
