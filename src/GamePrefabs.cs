/*
 * Holds inspector-assigned prefab and menu references, reachable through the static instance
 * field.
 */
using WELVEREN;

using UnityEngine;

public class GamePrefabs : MonoBehaviour
{
    public static GamePrefabs instance;

    public PlayerDisplay playerDisplay;

    public Character baby;
    public Character daddy;

    public CribSpawn cribPrefab;

    public WELVERENMenu inGamePauseMenu;
    public WELVERENMenu splitscreenPlayerPauseMenu;

    /// <summary>
    /// The first to wake keeps the slot, and any later copy destroys its whole GameObject
    /// immediately.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            return;
        }

        DestroyImmediate(gameObject);
    }
}
