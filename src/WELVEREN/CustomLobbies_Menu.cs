/*
 * Keeps a pool of listing rows in step with Photon's room list and applies the current search text
 * to them. Each room-list update reuses existing rows by index, clones the hidden prefab when
 * there are more rooms than rows, and deactivates the rows past the end of the list. A change to
 * the search replays the last room list that was received, so rows are rebuilt without a network
 * request. Refreshing asks Photon for a filtered room list, and the result arrives later through
 * OnRoomListUpdate. Joining, join-by-code and game creation are handed to NetworkManager and
 * Prompt.
 */
namespace WELVEREN
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Homebrew;
    using Photon.Pun;
    using Photon.Realtime;

    /// <summary>
    /// UI dependent alterations not gameplay relevant
    /// </summary>
    public class CustomLobbies_Menu : MonoBehaviourPunCallbacks
    {
        [SerializeField] private WELVERENMenu Menu;
        [SerializeField] private CustomGameListing gameListing_prefab;
        private List<CustomGameListing> gameListings = new List<CustomGameListing>();
        [SerializeField, Foldout("Searching")] private TextMeshProUGUI search_text;
        [SerializeField, Foldout("Searching")] private WELVERENButton clearSearchButton;
        [SerializeField, Foldout("Searching")] private TMP_InputField search_inputField;
        /// <summary>
        /// Holds the list reference from the last OnRoomListUpdate, so search changes can redraw
        /// without asking the server.
        /// </summary>
        private List<RoomInfo> currentRoomList = new List<RoomInfo>();
        private string currentSearchQuery = string.Empty;
        private void Awake()
        {
            // The prefab sits in the list as a template and is hidden so it never shows as a row.
            // Clones copy its inactive state and only appear once CheckAgainstSearchQuery
            // activates them.
            gameListing_prefab.gameObject.SetActive(false);
        }
        public override void OnEnable()
        {
            base.OnEnable();
            // Opening the menu resets the search and redraws from the cached room list.
            SearchQuery(string.Empty);
        }
        private void SearchQuery(string query)
        {
            currentSearchQuery = query;
            search_text.text = "Searching for:\n" + currentSearchQuery;
            search_text.enabled = !string.IsNullOrEmpty(query);
            clearSearchButton.gameObject.SetActive(!string.IsNullOrEmpty(query)); // Show clear button when there's a search query. Hide otherwise
            OnRoomListUpdate(currentRoomList);
        }
        public void ClearSearch()
        {
            // Setting the text without notifying stops the input field's change listeners from
            // firing while the field is cleared.
            search_inputField.SetTextWithoutNotify(string.Empty);
            SearchQuery(string.Empty);
        }
        public void RefreshGameList()
        {
            // The lobby filter string is passed as is. The results are not returned here; they
            // come back through OnRoomListUpdate.
            PhotonNetwork.GetCustomRoomList(PhotonNetwork.CurrentLobby, "C0 == 0");
        }

        public void JoinCustomGame(CustomGameListing toJoin)
        {
            NetworkManager.instance.JoinCustomGame(toJoin.RoomInfo);
        }
        public void Search(string toSearch)
        {
            SearchQuery(toSearch);
        }
        public void JoinViaCode()
        {
            Prompt.PromptJoinViaCode(Menu);
        }
        public void CreateCustomGame()
        {
            Prompt.PromptCreateCustomGame(Menu);
        }


        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            base.OnRoomListUpdate(roomList);
            this.currentRoomList = roomList;
            for (int i = 0; i < roomList.Count; i++)
            {
                CustomGameListing instance;
                // The pool only grows: a new row is cloned only when the list is longer than any
                // list seen before.
                if (i >= gameListings.Count)
                {
                    instance = Instantiate(gameListing_prefab, gameListing_prefab.transform.parent);
                    gameListings.Add(instance);
                }
                else
                {
                    instance = gameListings[i];
                }
                instance.Setup(roomList[i], i);
                // The filter is applied after Setup because it reads the name that Setup stores.
                instance.CheckAgainstSearchQuery(this.currentSearchQuery);
            }
            // Disable leftover rooms
            for (int i = roomList.Count; i < gameListings.Count; i++)
            {
                // Extra rows are hidden rather than destroyed, so a later, longer list can reuse
                // them.
                gameListings[i].gameObject.SetActive(false);
            }
        }
    }
}
