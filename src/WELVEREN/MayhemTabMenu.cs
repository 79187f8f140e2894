/*
 * Fills the free-for-all scoreboard tab with one slot per party member of each Photon player,
 * highest mayhem points first. UpdateMenu gathers the members into a fixed array of eight entries
 * and pads the unused entries with int.MinValue. It then sorts the array by descending points and
 * binds the filled entries to slots. Slots are cloned from a hidden template as needed, and extras
 * are hidden. The teams menu reuses this file's entry type and comparer.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;
using static ProfileSave;

namespace WELVEREN
{
    public class MayhemTabMenu : TabMenu
    {
        [SerializeField] MayhemTabPlayerSlot slot_prefab;
        [SerializeField, Header("Debug")] List<MayhemTabPlayerSlot> slots = new List<MayhemTabPlayerSlot>();
        MayhemPlayerComparer comparer = new MayhemPlayerComparer();
        /// <summary>
        /// One scoreboard entry: the owning Photon player, the party index within that player, and
        /// the points used for ordering.
        /// </summary>
        [System.Serializable]
        public struct MayhemPlayer
        {
            public Player Player;
            public int LocalId;
            public int points;
        }

        [SerializeField] MayhemPlayer[] sortable_player_representations;

        /// <summary>
        /// Fixes the capacity at eight entries, so UpdateMenu never shows more than eight rows.
        /// </summary>
        private void Awake()
        {
            sortable_player_representations = new MayhemPlayer[8];
            for (int i = 0; i < sortable_player_representations.Length; i++)
            {
                sortable_player_representations[i] = new MayhemPlayer();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            slot_prefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Orders entries by points, largest first. Compare returns -1 when x has more points, so
        /// points 5, 12 and 3 sort as 12, 5, 3. Equal points compare as 0, and Array.Sort is not
        /// stable, so tied entries may come out in either order.
        /// </summary>
        public class MayhemPlayerComparer : IComparer<MayhemPlayer>
        {
            public int Compare(MayhemPlayer x, MayhemPlayer y)
            {
                if (x.points < y.points)
                {
                    return 1;
                }
                else if (x.points > y.points)
                {
                    return -1;
                }
                return 0;
            }
        }

        protected override void UpdateMenu()
        {
            if (!GameMode.InGame) { return; }
            // sort players 
            int sortableIt = 0;
            Player[] players = PhotonNetwork.PlayerList;
            for(int p = 0; p < players.Length; p++)
            {
                int partyLen = NetworkPlayers.GetPlayersPartySize(players[p]);
                for (int partyId = 0; partyId < partyLen; partyId++)
                {
                    string name = NetworkPlayers.GetPlayersName(players[p], partyId);
                    int points = NetworkPlayers.GetPlayerStat(players[p], StatId.MAYHEM_POINTS, partyId);
                    int team = NetworkPlayers.GetPlayersTeam(players[p], partyId);
                    // Stops filling once all eight entries are used; the check after this loop
                    // then ends the player loop too.
                    if (sortableIt >= sortable_player_representations.Length)
                    {
                        break;
                    }
                    sortable_player_representations[sortableIt].Player = players[p];
                    sortable_player_representations[sortableIt].LocalId = partyId;
                    sortable_player_representations[sortableIt].points = points;
                    sortableIt += 1;
                }
                if (sortableIt >= sortable_player_representations.Length)
                {
                    break;
                }
            }

            // pad out with garbage values, flipped sign
            for (int i = sortableIt; i < sortable_player_representations.Length; i++)
            {
                // Unused entries keep player data from earlier calls, so their points are set to
                // the lowest int to sort them behind the real entries.
                sortable_player_representations[i].points = int.MinValue;
            }

            // Sort our representations
            System.Array.Sort(sortable_player_representations, comparer);

            // use representations to setup slots
            for (int i = 0; i < sortableIt; i++)
            {
                // Only the first sortableIt entries are read after sorting; slots beyond that
                // count are hidden below but kept for reuse.
                GetSlot(i).SetPhotonPlayer(sortable_player_representations[i].Player, sortable_player_representations[i].LocalId);
            }

            // Turn off slots
            for (int i = sortableIt; i < slots.Count; i++)
            {
                slots[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the slot for a row. It activates an existing slot, or clones the template beside
        /// it when the index is at or past the slot count. Rows are requested in order from 0, so
        /// each call adds at most one slot.
        /// </summary>
        MayhemTabPlayerSlot GetSlot(int id)
        {
            if (id >= slots.Count)
            {
                MayhemTabPlayerSlot ret = Instantiate(slot_prefab, slot_prefab.transform.parent);
                slots.Add(ret);
                ret.gameObject.SetActive(true);
                return ret;
            }
            else
            {
                slots[id].gameObject.SetActive(true);
                return slots[id];
            }
        }
    }
}
