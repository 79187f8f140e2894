/*
 * Keeps the lobby's chosen map and its per-room on/off settings in sync across a Photon room, and
 * starts the game with them. The shared state is a Resources path plus a JSON copy of
 * editableJSON, and each local edit regenerates that JSON so the two strings sent over the network
 * match it. The owner streams both strings through OnPhotonSerializeView, and the master also
 * sends them by RPC to each player who joins. Receivers reload the Map_Data when the path changes,
 * parse the JSON and raise OnNetworkSettingsRecieved. Starting a game sends the same strings
 * through LoadMapRPC, which fills the in-game fields and passes them to GameManager.
 */
using UnityEngine;
using Homebrew;
using Photon.Pun;
using Photon.Realtime;

using WELVEREN;

public class MapSettings : MonoBehaviourPunCallbacks, IPunObservable
{
    public delegate void SettingsUpdated();
    /// <summary>
    /// Raised after settings arrive from the network, either through the stream or through
    /// SyncSettingsToPlayer; local edits do not raise it.
    /// </summary>
    public static SettingsUpdated OnNetworkSettingsRecieved;

    public static MapSettings instance;

    [Foldout("Setup", false), SerializeField] Map_Data defaultMap;
    [SerializeField, Foldout("Debug", false)] Map_Data currentSelectedMap;
    public Map_Data ReferenceData => currentSelectedMap;
    [SerializeField, Foldout("Menu Debug", false)] Map_JSON editableJSON;
    /// <summary>
    /// Resources-relative path of the selected map, sent so that receivers can load the same
    /// Map_Data asset.
    /// </summary>
    [SerializeField, Foldout("Menu Debug", false)] string networkedDataPath;
    [SerializeField, Foldout("Menu Debug", false), TextArea(1,50)] string serializedJSON;
    public Map_JSON ActiveSettings => editableJSON;

    /// <summary>
    /// Set only by LoadMapRPC. These are kept apart from the lobby fields, so lobby edits made
    /// after the start do not change what was loaded.
    /// </summary>
    [Foldout("In Game Debug", false)] public Map_Data realMapLoaded;
    [Foldout("In Game Debug", false)] public Map_JSON InGameSettings;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            // The return skips initialization on the duplicate that was just destroyed.
            DestroyImmediate(gameObject);
            return;
        }

        InitializeFromMapData(defaultMap);
    }

    public void InitializeFromMapData(Map_Data data)
    {
        currentSelectedMap = data;
        // With no map, only the two strings are cleared; editableJSON keeps its previous value, so
        // ActiveSettings can still expose the old rooms.
        if (currentSelectedMap == null)
        {
            networkedDataPath = string.Empty;
            serializedJSON = string.Empty;
            return;
        }

        networkedDataPath = data.DataPath;
        // Map_JSON copies each Room, so toggling rooms never modifies the Map_Data asset itself.
        editableJSON = new Map_JSON(currentSelectedMap);
        UpdateSerializedJSON();
    }

    private void UpdateSerializedJSON()
    {
        serializedJSON = JsonUtility.ToJson(editableJSON, true);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write and read order must match: the path goes first, then the JSON, on both sides.
        if (stream.IsWriting)
        {
            //We own this object: send the others our data
            stream.SendNext(networkedDataPath);
            stream.SendNext(serializedJSON);
        }
        else
        {
            //Network player, receive data
            networkedDataPath = (string)stream.ReceiveNext();

            // The map is reloaded only when none is loaded or a non-empty path differs. A matching
            // path keeps the loaded asset, and an empty path keeps whatever map is already loaded.
            if (currentSelectedMap == null ||
                (currentSelectedMap.DataPath != networkedDataPath && !string.IsNullOrEmpty(networkedDataPath)))
            {
                currentSelectedMap = Resources.Load<Map_Data>(networkedDataPath);
            }

            serializedJSON = (string)stream.ReceiveNext();
            editableJSON = JsonUtility.FromJson<Map_JSON>(serializedJSON);

            if (OnNetworkSettingsRecieved != null)
            {
                OnNetworkSettingsRecieved.Invoke();
            }
        }
    }

    public void SetRoom(int id, bool state)
    {
        // Only the upper bound is checked. For example, with 4 rooms, id 4 logs the error and
        // leaves the settings unchanged.
        if(id >= editableJSON.rooms.Length)
        {
            Debug.LogError("Error. Check the setup of your Map_Data and map layout.");
            return;
        }

        editableJSON.rooms[id].isOn = state;
        // Regenerating the JSON is how the change reaches other clients, because only the strings
        // are sent.
        UpdateSerializedJSON();
    }

    [SerializeField, Foldout("Setup", false)] System.Collections.Generic.List<Map_Data> officialMaps = new System.Collections.Generic.List<Map_Data>();

    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();

        // Each newly created room starts from the default map's settings.
        InitializeFromMapData(defaultMap);
    }

    public static void StartGameWithMapSettings()
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            Debug.LogError("Only the master client can start games");
            return;
        }

        if (instance == null)
        {
            Debug.LogError("Map settings is null. Failed to load map.");
            return;
        }

        // RpcTarget.All includes the sender, so every client, the master too, runs LoadMapRPC with
        // the same two strings.
        instance.photonView.RPC("LoadMapRPC", RpcTarget.All, instance.networkedDataPath, instance.serializedJSON);
    }

    public static void StartMatchmadeGameWithMap(GamemodeSettings_Data matchmadeMode)
    {
        if (!PhotonNetwork.IsMasterClient) return;

        if (instance == null)
        {
            Debug.LogError("Map settings is null. Failed to load map.");
            return;
        }

        // The master starts locally with the live Map_Data and settings objects, then sends the
        // strings only to Others, so LoadMapRPC does not also run on the master.
        GameManager.instance.StartMatchmadeGame(matchmadeMode, instance.currentSelectedMap, instance.editableJSON);

        instance.photonView.RPC("LoadMapRPC", RpcTarget.Others, instance.networkedDataPath, instance.serializedJSON);
    }

    [PunRPC]
    public void LoadMapRPC(string mapDataPath, string mapSettingsJSON)
    {
        // The map and settings are rebuilt from the strings, so each client works on its own
        // parsed copy.
        realMapLoaded = Resources.Load<Map_Data>(mapDataPath);
        InGameSettings = JsonUtility.FromJson<Map_JSON>(mapSettingsJSON);

        GameManager.instance.StartCustomGame(realMapLoaded, InGameSettings);
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        base.OnPlayerEnteredRoom(newPlayer);

        // Only the master answers, and the RPC goes to the new player alone, so existing clients
        // are not touched.
        if (PhotonNetwork.IsMasterClient)
        {
            // RPC specifically to the new player, send the current settings so they are synced
            photonView.RPC("SyncSettingsToPlayer", newPlayer, networkedDataPath, serializedJSON);
        }
    }

    [PunRPC]
    public void SyncSettingsToPlayer(string networkDataPath, string serializedJson)
    {
        networkedDataPath = networkDataPath;

        if (currentSelectedMap == null ||
            (currentSelectedMap.DataPath != networkedDataPath && !string.IsNullOrEmpty(networkedDataPath)))
        {
            currentSelectedMap = Resources.Load<Map_Data>(networkedDataPath);
        }

        serializedJSON = serializedJson;
        editableJSON = JsonUtility.FromJson<Map_JSON>(serializedJSON);

        if (OnNetworkSettingsRecieved != null)
        {
            OnNetworkSettingsRecieved.Invoke();
        }
    }
}
