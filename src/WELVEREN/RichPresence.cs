/*
 * Builds rich presence text from the active game mode name and the local player's situation, and
 * hands it to a subclass's UpdateRichPresence(title, details). Game state changes, room property
 * updates and leaving a room all ask for a refresh, which is throttled to one per second. A
 * request that comes too soon is marked pending, and Update retries it once a second has passed.
 * The object survives scene loads.
 */
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;

namespace WELVEREN
{
public abstract class RichPresence : MonoBehaviourPunCallbacks
{
    [SerializeField]
    State state = State.None;
    protected abstract void UpdateRichPresence(string title, string details);
    public enum State { None, Pending }
    private const string In_a_local_lobby = "In a Local Lobby";
    private const string In_an_online_lobby = "In a Lobby";
    private const string In_the_menus = "In the menus";

    protected virtual void Awake()
    {
        DontDestroyOnLoad(this);
    }

    protected virtual void Start()
    {
        // GameManager.instance must exist by Start; state changes raised before this point do not
        // reach this object.
        GameManager.instance.onGameStateChanged += UpdateRichPresence;
    }

    /// <summary>
    /// Holds the Time.time of the last refresh that went through, not an elapsed time.
    /// </summary>
    private float time_since_update = 0;
    private float timer = 0;
    protected virtual void Update()
    {
        if (state == State.Pending)
        {
            timer += Time.deltaTime;

            // Retries with the state current now, not the throttled one: a refresh at 10.0 and a
            // call at 10.4 goes pending, and the retry near 11.4 passes the one-second check.
            if (timer >= 1f)
            {
                UpdateRichPresence(GameManager.instance.GetGameState());
                timer = 0;
                state = State.None;
            }
        }
    }

    private void UpdateRichPresence(GameManager.GameState state)
    {
        
        
        // Inside this method, state is the parameter and this.state is the pending flag.
        if (Time.time - time_since_update < 1f)
        {
            this.state = State.Pending;
            return;
        }

        time_since_update = Time.time;
        string mode = GamemodeSettings.instance.ActiveSettings.GamemodeName;

        // Game states other than Menus and InGame leave the presence as it was.
        if (state == GameManager.GameState.Menus && PhotonNetwork.InRoom)
        {
            if (PhotonNetwork.OfflineMode)
            {
                UpdateRichPresence(mode, In_a_local_lobby);
            }
            else
            {
                int n = (int)(NetworkManager.instance.GetRoomProperty(NetworkManager.RoomProperties.REALCOUNT));
                // For example, 3 players in a room with MaxPlayers 4 gives "In a Lobby (3 of 4)".
                string count = " (" + n.ToString() + " of " + PhotonNetwork.CurrentRoom.MaxPlayers + ")";
                UpdateRichPresence(mode, In_an_online_lobby + count);
            }
        }
        else if (state == GameManager.GameState.Menus && !PhotonNetwork.InRoom)
        {
            UpdateRichPresence(mode, In_the_menus);
        }
        else if (state == GameManager.GameState.InGame)
        {
            if (PhotonNetwork.OfflineMode)
            {
                UpdateRichPresence(mode, BabyOrDaddy());
            }
            else
            {
                UpdateRichPresence(mode, BabyOrDaddy());
            }
        }
    }

    
    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        base.OnRoomPropertiesUpdate(propertiesThatChanged);
        UpdateRichPresence(GameManager.instance.GetGameState());
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        UpdateRichPresence(GameManager.instance.GetGameState());
    }

    string BabyOrDaddy()
    {
        if (GameMode.instance is DaddysNightmare)
        {
            if (NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, 0) == 0)
            {
                return "Giving Daddy Nightmares";
            }
            else
            {
                return "Trying to avoid being killed by the child";
            }
        }

        if (NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, 0) == 0)
        {
            return "Playing as Baby";
        }
        else
        {
            return "Playing as Daddy";
        }
    }
}
}
