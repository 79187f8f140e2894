/*
 * Brings up a Photon session for playing a scene directly: the first enabled instance becomes the
 * static singleton and either creates an offline room named "Local" or connects with the project
 * settings and joins or creates a room named after the active scene in a "Dev" lobby. The gamemode
 * is created in Start when offline, or in OnCreatedRoom when online, where the room creator also
 * spawns items from every spawn area and spawn point.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;

public class DeveloperMode : MonoBehaviourPunCallbacks
{
    static DeveloperMode instance;
    
    [SerializeField] bool isOn = true;

    [SerializeField] bool offlineMode = true;

    void Awake()
    {
        if (instance == null && isOn)
        {
            instance = this;

            if (WELVEREN.GameManager.instance != null)
            {
                DestroyImmediate(gameObject);
            }

            if (isOn)
            {
                if (offlineMode)
                {
                    PhotonNetwork.OfflineMode = true;
                    PhotonNetwork.CreateRoom("Local", null);
                } 
                else
                {
                    PhotonNetwork.ConnectUsingSettings();
                }
            }
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public static bool IsOn
    {
        get
        {
            return instance != null && instance.isOn;
        }
    }

    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();

        if (!offlineMode)
        {
            PhotonNetwork.JoinOrCreateRoom(SceneManager.GetActiveScene().name, new RoomOptions(), new TypedLobby("Dev", LobbyType.Default));
        }
    }

    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();

        if (!offlineMode)
        {
            GamemodeSettings.CreateGamemode();
            foreach(WELVEREN.SpawnArea r in FindObjectsOfType<WELVEREN.SpawnArea>())
            {
                r.SpawnItem(false);
            }
            foreach (WELVEREN.ItemSpawnSpecificPoint r in FindObjectsOfType<WELVEREN.ItemSpawnSpecificPoint>())
            {
                r.Spawn();
            }
        }
    }

    void Start()
    {
        if (offlineMode)
        {
            GamemodeSettings.CreateGamemode();
        }
    }

    /// <summary>
    /// Clearing isOn makes IsOn read false once this object goes away.
    /// </summary>
    void OnDestroy()
    {
        isOn = false;
    }
}
