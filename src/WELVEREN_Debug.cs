/*
 * Keeps a single instance that persists across scene loads; any later copy destroys its own
 * GameObject at once in Awake.
 */
using UnityEngine;
using Homebrew;

public class WELVEREN_Debug : MonoBehaviour
{
    public static WELVEREN_Debug instance;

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
