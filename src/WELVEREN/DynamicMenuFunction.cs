/*
 * Serialized data describing what a menu element does. Type selects the action, and the hidden
 * fields hold its arguments: target screen, character type, lobby name and size, end-game screen
 * state and developer map.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DynamicMenuFunction : MonoBehaviour
    {
        /// <summary>
        /// Unity stores enum fields as their integer position, so inserting a member shifts the
        /// meaning of every saved value after it.
        /// </summary>
        public enum Type
        {
            ChangeScreen,
            JoinGame,
            CreateGame,
            SaveCustomCharacter,
            JoinLobbyAndCreate,
            LeaveLobby,
            LeaveRoom,
            LeaveLobbyAndRoom,
            JoinLobby,
            SetPlayerName,
            BackButton,
            InputField,
            SetPreferWide,
            SetUseBlackBards,
            ConnectToPhoton,
            QuitGame,
            GetFriendsList,
            UpdateXboxFriendsList,
            ShowFriendsList,
            ChangeEndGameScreen,
            CloseEndGameScreen,
            SetDevMap,
            ChangeItemRate,
            ToggleItemSpawnState,
            MoveToWorldUI
        }
        /// <summary>
        /// HideInInspector keeps these fields serialized but hides them from the default inspector.
        /// </summary>
        [HideInInspector] public DynamicMenuFunction.Type type;
        [HideInInspector] public int screenId;
        [HideInInspector] public string characterType;

        [HideInInspector] public string lobbyName;
        [HideInInspector] public int maxPlayers;

        [HideInInspector] public int curEndGameScreen;
        [HideInInspector] public bool closedEndGameScreen;

        /// <summary>
        /// Defaults to map 1 unless set otherwise.
        /// </summary>
        [HideInInspector] public int devMapId = 1;

        void Start()
        {
            
        }
    }
}
