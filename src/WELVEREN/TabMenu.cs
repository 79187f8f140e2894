/*
 * Scoreboard menu that lists every player in the current Photon room, sorted by one tracked stat.
 * Start reads the active gamemode settings to choose the free-for-all or team layout and the stat,
 * then UpdateMenu rebuilds the list. UpdateMenu runs again on enable and whenever a player's
 * properties change. It flattens each Photon player's local party into up to eight TabPlayer
 * entries, sorts them by points from highest to lowest, and places each one in a pooled
 * LobbyPlayer slot under the FFA, baby or daddy layout.
 */
using System.Collections;
using System.Collections.Generic;
using Michsky.UI.Zone;
using UnityEngine;
using TMPro;
using Rewired;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;

namespace WELVEREN
{
    public class TabMenu : WELVERENMenu
    {
        [SerializeField, Homebrew.Foldout("Setup")] TextMeshProUGUI gamemodeName;
        [SerializeField, Homebrew.Foldout("Setup")] TextMeshProUGUI freeForAll;
        [SerializeField, Homebrew.Foldout("Setup")] LobbyPlayer player_prefab;
        [SerializeField, Homebrew.Foldout("Setup")] WELVERENCursor cursor;
        [Homebrew.Foldout("Setup")][SerializeField] VerticalLayoutGroup ffa_layout;
        [Homebrew.Foldout("Setup")][SerializeField] VerticalLayoutGroup babies_layout;
        [SerializeField, Homebrew.Foldout("Setup")] VerticalLayoutGroup daddies_layout;
        [SerializeField] GameObject[] pointHeaders;

        [SerializeField, Homebrew.Foldout("Debug")] ProfileSave.StatId statToSortBy;
        [SerializeField, Homebrew.Foldout("Debug")] MenuType type;
        [SerializeField] Color babyColor;
        [SerializeField] Color daddyColor;

        /// <summary>
        /// Pool of slots reused by index across updates. It only grows, and slots past the current
        /// player count are hidden rather than destroyed.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Debug")] List<LobbyPlayer> player_slots = new List<LobbyPlayer>();

        /// <summary>
        /// Fixed buffer of eight entries, created in Start; party members beyond the eighth are not
        /// listed.
        /// </summary>
        [SerializeField] TabPlayer[] sortable_player;

        TabPlayerComparer comparer = new TabPlayerComparer();

        private void Start()
        {
            // type keeps its inspector value unless the gamemode is free-for-all, which forces
            // FFA.
            if(GamemodeSettings.instance.ActiveSettings.Options.IsFreeForAll)
            {
                type = MenuType.FFA;
            }

            sortable_player = new TabPlayer[8];

            // Only the first tracked stat of team 0 is used for sorting. When that list is null or
            // empty, statToSortBy keeps its inspector value.
            if (GamemodeSettings.instance.ActiveSettings.teams[0].toTrack != null  && 
                GamemodeSettings.instance.ActiveSettings.teams[0].toTrack.Count > 0)
            {
                statToSortBy = GamemodeSettings.instance.ActiveSettings.teams[0].toTrack[0];
            }

            // GetSlot clones this prefab, and a clone starts with the prefab's active state.
            // Hiding the prefab keeps new slots hidden until UpdateMenu activates the ones it
            // fills.
            player_prefab.gameObject.SetActive(false);

            gamemodeName.text = GamemodeSettings.instance.ActiveSettings.GamemodeName;
            freeForAll.text = GamemodeSettings.instance.ActiveSettings.Options.IsFreeForAll ? "Free For All" : "Teams";

            UpdateMenu();
        }

        public void OpenForPartyMember(PartyMember partyMember)
        {
            cursor.SetPartyMember(partyMember);
        }

        enum MenuType
        {
            Team = 0,
            FFA = 1
        }

        /// <summary>
        /// LocalId is the index within that Photon player's local party, and points holds that
        /// member's value for statToSortBy.
        /// </summary>
        [System.Serializable]
        public struct TabPlayer
        {
            public Photon.Realtime.Player Player;
            public int LocalId;
            public int points;
            public int Team;
        }

        public class TabPlayerComparer : IComparer<TabPlayer>
        {
            /// <summary>
            /// Orders entries from highest to lowest points: a higher-scoring x returns -1 and
            /// comes first. Ties return 0, and Array.Sort is not stable, so tied players may appear
            /// in any order.
            /// </summary>
            public int Compare(TabPlayer x, TabPlayer y)
            {
                if (x.points < y.points)
                    return 1;
                else if (x.points > y.points)
                    return -1;
                return 0;
            }
        }

        protected virtual void UpdateMenu()
        {
            // Skips the rebuild outside a match, so OnEnable and property updates before play
            // leave the list as it was.
            if (!GameMode.InGame)
            {
                return;
            }
            // With no stat to sort by, the point column headers are hidden.
            if (statToSortBy == ProfileSave.StatId.NONE)
            {
                for (int i = 0; i < pointHeaders.Length; i++)
                {
                    pointHeaders[i].gameObject.SetActive(false);
                }
            }

            Debug.Log("Updating menu");

            // Team mode shows the baby and daddy columns; FFA shows only the single list.
            babies_layout.gameObject.SetActive(type == MenuType.Team);
            daddies_layout.gameObject.SetActive(type == MenuType.Team);
            ffa_layout.gameObject.SetActive(type == MenuType.FFA);

            //Fill current array with all players (sortable), set the points to be min int if they aren't yet in the game
            int a = 0;
            Photon.Realtime.Player[] players = PhotonNetwork.PlayerList;
            for (int i = 0; i < players.Length; i++)
            {
                // A Photon player can carry several local party members; j is that member's index
                // within the player's party.
                int size = NetworkPlayers.GetPlayersPartySize(players[i]);

                for (int j = 0; j < size; j++)
                {
                    string name = NetworkPlayers.GetPlayersName(players[i], j);
                    int point = NetworkPlayers.GetPlayerStat(players[i], statToSortBy, j);
                    int team = NetworkPlayers.GetPlayersTeam(players[i], j);

                    // Stops filling at eight entries; the matching check after this inner loop
                    // then ends the outer player loop too.
                    if (a >= sortable_player.Length)
                    {
                        break;
                    }

                    sortable_player[a].Player = players[i];
                    sortable_player[a].LocalId = j;
                    sortable_player[a].points = point;
                    sortable_player[a].Team = team;
                    a++;
                }

                if (a >= sortable_player.Length)
                {
                    break;
                }
            }

            // Unused tail entries get int.MinValue so the sort places them after every real entry.
            // For example, with 3 members, indices 3 to 7 sort last, and the display loop reads
            // only the first 3. Their stale Player and Team fields are therefore never read.
            for (int i = a; i < sortable_player.Length; i++)
            {
                sortable_player[i].points = int.MinValue;
            }

            System.Array.Sort(sortable_player, comparer);

            //Actually tell the display to show the players who are in the game
            for (int i = 0; i < a; i++)
            {
                // Slot i shows the i-th highest scorer; a slot is reused by position, not kept for
                // one particular player.
                LobbyPlayer slot = GetSlot(i);
                slot.SetPhotonPlayer(sortable_player[i].Player, sortable_player[i].LocalId);

                (slot as MayhemTabPlayerSlot).ShowStat(statToSortBy);

                slot.gameObject.SetActive(true);
                // Every slot is first parented to the FFA layout. In team mode it then moves to
                // the baby layout for team 0, or to the daddy layout for any other team id.
                slot.transform.parent = (ffa_layout.transform);
                if(type == MenuType.Team)
                {
                    if (sortable_player[i].Team == 0)
                    {
                        slot.transform.parent = babies_layout.transform;
                        slot.SetBackgroundColor(babyColor);
                    }
                    else
                    {
                        slot.transform.parent = daddies_layout.transform;
                        slot.SetBackgroundColor(daddyColor);
                    }
                }

                // Reparenting through transform.parent keeps the world transform, so scale,
                // rotation and local z are reset to sit flat and unscaled in the layout.
                slot.transform.localScale = Vector3.one;
                slot.transform.localRotation = Quaternion.identity;
                slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, 0);
            }

            //Make the rest of the slots not active
            for (int i = a; i < player_slots.Count; i++)
            {
                player_slots[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the pooled slot at id, or clones the prefab when id is equal to or greater than
        /// the pool size. UpdateMenu asks for ids in order from 0, so each clone lands at index id.
        /// A clone has no parent until UpdateMenu assigns one.
        /// </summary>
        LobbyPlayer GetSlot(int id)
        {
            if (id < player_slots.Count)
            {
                return player_slots[id];
            }
            else
            {
                var newSlot = Instantiate(player_prefab);
                player_slots.Add(newSlot);
                return newSlot;
            }
        }

        public override void OnlyAllowInputForPartyMember(PartyMember inputter)
        {
            base.OnlyAllowInputForPartyMember(inputter);

        }

        public override void OnEnable()
        {
            base.OnEnable();
            UpdateMenu();
        }

        /// <summary>
        /// Rebuilds on any player property change, so stat, team or party changes show without
        /// reopening the menu.
        /// </summary>
        public override void OnPlayerPropertiesUpdate(Photon.Realtime.Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps)
        {
            base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);
            UpdateMenu();
        }
    }
}
