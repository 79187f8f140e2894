using UnityEngine;

/// <summary>
/// Moves gameobjects to the disabled hierarchy. 
/// This removes the objects from the Maincamera culledpass.
/// So any visuals removed by this will completely remove those visuals from the main camera.
/// These gameobjects still have active scripts and have a intractable environment. ie: physics, ai, visual/audio effects, interaction etc
/// This is the preferred method for disabling visuals for off-screen players, because the visual content is already cached (no re-instant visual effect latency)
/// </summary>
public class DISABLER : MonoBehaviour
{
    /// <summary>
    /// Single inactive root shared by every call, created lazily on first use.
    /// </summary>
    private static GameObject DISABLED_OBJECTS;

    public static void DisableGameObject(GameObject toDisable)
    {
        if (DISABLED_OBJECTS == null)
        {
            DISABLED_OBJECTS = new GameObject("DISABLED_OBJECTS");
            // Anything parented under this inactive root becomes inactive in the hierarchy,
            // whatever its own active flag.
            DISABLED_OBJECTS.SetActive(false);
        }

        // Moving under a new parent keeps the world position by default.
        toDisable.transform.parent = DISABLED_OBJECTS.transform;
    }
}
