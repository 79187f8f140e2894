using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

namespace WELVEREN
{
    /// <summary>
    /// Use this class to create different types of lobbies
    /// </summary>
    public class GameLobby : MonoBehaviour
    {
        /// <summary>
        /// State of the lobby
        /// </summary>
        public enum LobbyState
        {
            /// <summary>
            /// Only Connected shows the UI and refreshes it, and None hides it; Connecting leaves
            /// the UI as it was.
            /// </summary>
            None,           // No state, default value
            Connecting,     // The lobby is connecting to the backend, no UI should show
            Connected       // TOhe lobby is connected and can now show the UI
        }

        [SerializeField]
        private LobbyState lobbyState;


        [SerializeField]
        private GameObject lobbyUI;

        public GameMode gameMode;
        public Text gameTitle;

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Use this to set the lobby state
        /// </summary>
        /// <param name="state">State set</param>
        protected void SetLobbyState(LobbyState state)
        {
            // The state is stored before the UI changes, so UpdateLobby overrides already see
            // Connected.
            lobbyState = state;

            if (state == LobbyState.Connected)
            {
                SetLobbyUIActive(true);
                UpdateLobby();
            }
            else if (state == LobbyState.None)
            {
                SetLobbyUIActive(false);
            }
        }

        protected void OnDisable()
        {
            // Because the CustomGameLobby is a permanant object w/ DDOL, it never gets removed.. 
            SetLobbyState(LobbyState.None);
        }

        /// <summary>
        /// Enabling registers this as the current lobby and moves it to Connecting; the UI appears
        /// only when a subclass sets Connected.
        /// </summary>
        protected virtual void OnEnable()
        {
            SetActiveLobby();
        }

        public void SetActiveLobby()
        {
            // Without a GameManager the lobby is neither registered nor moved to Connecting.
            if (GameManager.instance == null)
                return;

            GameManager.instance.SetCurrentLobby(this);

            SetLobbyState(LobbyState.Connecting);
        }

        public void SetLobbyUIActive(bool state)
        {
            lobbyUI.SetActive(state);
        }

        public virtual void UpdateLobby()
        {

        }

        /// <summary>
        /// The offline flag is read but not used.
        /// </summary>
        public void QuitLobby()
        {
            bool offline = PhotonNetwork.OfflineMode;
        }
    }
}
