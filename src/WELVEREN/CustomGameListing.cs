/*
 * Fills one row of the custom-game browser from a Photon room's custom properties, and hides or
 * shows that row for a search. Setup must run before CheckAgainstSearchQuery, because the search
 * reads the lowercased raw room name that Setup stores. The visible label can differ from that
 * name, since it may be a numbered placeholder or a censored copy. The join button is disabled
 * when the local party would not fit in the room's free slots, out of eight.
 */
namespace WELVEREN
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Photon.Pun;
    using Photon.Realtime;
    using Rewired;
    using XboxOneCommon;
    public class CustomGameListing : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private WELVERENButton welveren_button;
        [SerializeField] private TextMeshProUGUI gameName;
        [SerializeField] private TextMeshProUGUI gameMode;
        [SerializeField] private TextMeshProUGUI gamePlayers;
        [SerializeField] private TextMeshProUGUI lockedText;
        [SerializeField] private GameObject INPROGESS;
        private RoomInfo roomInfo;
        public RoomInfo RoomInfo { get { return roomInfo; } }
        /// <summary>
        /// used for search filtering
        /// </summary>
        private string real_name;

        private string maxPlayers = "/8";
        private string GAME_IN_PROGRESS = "Game In Progress";
        private string GAME_FULL = "Game Is Full";

        public void Setup(RoomInfo room, int listId)
        {
            this.roomInfo = room;
            string gameName = (string)room.CustomProperties[NetworkManager.RoomProperties.NAME];
            // The lowercased, uncensored name is kept for searching, so a query still matches the
            // real room name when the label shows a placeholder.
            this.real_name = gameName.ToLower();
            // If we're not viewing ugc, set our name back to default
            if (!PartyManager.CanViewUGC)
            {
                // listId is the row's index in the current room list, so placeholders read "Custom
                // Game 0", "Custom Game 1" and so on, and they change when the list order changes.
                gameName = "Custom Game " + (listId).ToString();
            }
            else
            {
                // We're able to view ugc, we have to check it first
                ForbiddenTermsChecker.instance.CensorWord(gameName, out gameName);
            }
            this.gameName.text = gameName;
            this.gameMode.text = (string)room.CustomProperties[NetworkManager.RoomProperties.GAMEMODE_NAME];
            int current_players = (int)room.CustomProperties[NetworkManager.RoomProperties.REALCOUNT];
            this.gamePlayers.text = current_players.ToString() + maxPlayers;
            // Capacity is fixed at eight here and in maxPlayers. For example, with 6 players in
            // the room there are 2 open slots: a party of 3 gets a disabled button (3 <= 2 is
            // false), while a party of 2 can join.
            int openSlots = 8 - current_players;
            button.interactable = (PartyManager.PartySize <= openSlots);

            bool OPEN = room.IsOpen;
            // The overlay shows when the room is closed or full. A full room gets the "full" text,
            // and any other case gets the "in progress" text.
            INPROGESS.gameObject.SetActive(!OPEN || openSlots == 0);
            if (openSlots == 0)
            {
                lockedText.text = GAME_FULL;
            }
            else
            {
                lockedText.text = GAME_IN_PROGRESS;
            }
        }
        public void CheckAgainstSearchQuery(string query)
        {
            query = query.ToLower();
            // An empty query is contained in every name, so clearing the search shows all rows.
            gameObject.SetActive(this.real_name.Contains(query));
        }
    }
}
