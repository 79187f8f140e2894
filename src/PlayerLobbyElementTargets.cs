/*
 * Holds the serialized slots that baby and daddy lobby elements move toward, reached through one
 * static instance.
 */
using UnityEngine;

public class PlayerLobbyElementTargets : MonoBehaviour
{
    public static PlayerLobbyElementTargets instance;

    [field: SerializeField]
    public RectTransform[] BabyElementTargets { get; private set; }
    [field: SerializeField]
    public RectTransform[] DaddyElementTargets { get; private set; }

    private void Awake()
    {
        // A later copy removes only this component and keeps the first instance.
        if (instance)
        {
            Destroy(this);
            return;
        }

        instance = this;
    }
}
