/*
 * Fills the team scoreboard tab with two ranked lists, one for team 0 and one for team 1, using
 * MayhemTabMenu's entry type and descending-points comparer. UpdateMenu walks every party member
 * of every Photon player and files each into the array for its team, up to eight per team. It pads
 * each array's unused entries with int.MinValue and sorts both arrays. The filled entries are
 * bound to slots cloned from two hidden templates, and leftover slots are hidden. Members on any
 * other team are not shown.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;
using static ProfileSave;

namespace WELVEREN
{
    public class MayhemTabMenu_Teams : TabMenu
    {
        [SerializeField] MayhemTabPlayerSlot baby_slot_prefab;
        [SerializeField, Header("Debug")] List<MayhemTabPlayerSlot> baby_slots = new List<MayhemTabPlayerSlot>();
        MayhemTabMenu.MayhemPlayerComparer comparer = new MayhemTabMenu.MayhemPlayerComparer();
        /// <summary>
        /// Eight entries per team; members beyond that on a team are left out of the list.
        /// </summary>
        [SerializeField] MayhemTabMenu.MayhemPlayer[] sortable_babbies = new MayhemTabMenu.MayhemPlayer[8];
        [SerializeField] MayhemTabPlayerSlot daddy_slot_prefab;
        [SerializeField] List<MayhemTabPlayerSlot> daddy_slots = new List<MayhemTabPlayerSlot>();
        [SerializeField] MayhemTabMenu.MayhemPlayer[] sortable_daddies = new MayhemTabMenu.MayhemPlayer[8];

        /// <summary>
        /// Replaces every entry with a default value, clearing any player data serialized into the
        /// arrays.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < sortable_babbies.Length; i++)
            {
                sortable_babbies[i] = new MayhemTabMenu.MayhemPlayer();
            }

            for (int i = 0; i < sortable_daddies.Length; i++)
            {
                sortable_daddies[i] = new MayhemTabMenu.MayhemPlayer();
            }
        }

        /// <summary>
        /// The templates only serve as sources for clones, so both are hidden whenever the menu is
        /// enabled.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            baby_slot_prefab.gameObject.SetActive(false);
            daddy_slot_prefab.gameObject.SetActive(false);
        }

        protected override void UpdateMenu()
        {
            if (!GameMode.InGame) { return; }
            // sort players 
            int babbyIt = 0;
            int daddyIt = 0;
            Player[] players = PhotonNetwork.PlayerList;
            for (int p = 0; p < players.Length; p++)
            {
                int partyLen = NetworkPlayers.GetPlayersPartySize(players[p]);
                for (int partyId = 0; partyId < partyLen; partyId++)
                {
                    string name = NetworkPlayers.GetPlayersName(players[p], partyId);
                    int points = NetworkPlayers.GetPlayerStat(players[p], StatId.MAYHEM_POINTS, partyId);
                    int team = NetworkPlayers.GetPlayersTeam(players[p], partyId);

                    // Team 0 is a baby
                    if (team == 0)
                    {
                        // A full baby array skips further members of that team, while the other
                        // team can still fill.
                        if (babbyIt < sortable_babbies.Length)
                        {
                            sortable_babbies[babbyIt].Player = players[p];
                            sortable_babbies[babbyIt].LocalId = partyId;
                            sortable_babbies[babbyIt].points = points;
                            babbyIt += 1;
                        }
                    }
                    else if (team == 1)
                    {
                        // Team 1 fills the second list; any other team value is skipped.
                        if (daddyIt < sortable_daddies.Length)
                        {
                            sortable_daddies[daddyIt].Player = players[p];
                            sortable_daddies[daddyIt].LocalId = partyId;
                            sortable_daddies[daddyIt].points = points;
                            daddyIt += 1;
                        }
                    }
                }
            }

            // pad out with garbage values, flipped sign
            for (int i = babbyIt; i < sortable_babbies.Length; i++)
            {
                // Stale entries past each count sort last with int.MinValue points. For example,
                // three babies scoring 2, 9 and 4 give a baby list reading 9, 4, 2.
                sortable_babbies[i].points = int.MinValue;
            }
            for (int i = daddyIt; i < sortable_daddies.Length; i++)
            {
                sortable_daddies[i].points = int.MinValue;
            }

            // Sort our representations
            System.Array.Sort(sortable_babbies, comparer);
            System.Array.Sort(sortable_daddies, comparer);

            // use representations to setup baby_slots
            for (int i = 0; i < babbyIt; i++)
            {
                // Each list binds only its own filled entries, so the two lists can differ in
                // length, such as five babies and two daddies.
                GetBabySlot(i).SetPhotonPlayer(sortable_babbies[i].Player, sortable_babbies[i].LocalId);
            }
            for (int i = 0; i < daddyIt; i++)
            {
                GetDaddySlot(i).SetPhotonPlayer(sortable_daddies[i].Player, sortable_daddies[i].LocalId);
            }

            // Turn off baby_slots
            for (int i = babbyIt; i < baby_slots.Count; i++)
            {
                // Slots made in earlier updates for rows no longer needed are hidden, not
                // destroyed.
                baby_slots[i].gameObject.SetActive(false);
            }
            for (int i = daddyIt; i < daddy_slots.Count; i++)
            {
                daddy_slots[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reuses the baby slot at the index if one exists, otherwise clones the baby template
        /// under its parent and appends it. Rows are requested in order, so the index never skips
        /// past the end of the list.
        /// </summary>
        MayhemTabPlayerSlot GetBabySlot(int id)
        {
            if (id >= baby_slots.Count)
            {
                MayhemTabPlayerSlot ret = Instantiate(baby_slot_prefab, baby_slot_prefab.transform.parent);
                baby_slots.Add(ret);
                ret.gameObject.SetActive(true);
                return ret;
            }
            else
            {
                baby_slots[id].gameObject.SetActive(true);
                return baby_slots[id];
            }
        }
        /// <summary>
        /// Same as GetBabySlot, using the daddy template and slot list.
        /// </summary>
        MayhemTabPlayerSlot GetDaddySlot(int id)
        {
            if (id >= daddy_slots.Count)
            {
                MayhemTabPlayerSlot ret = Instantiate(daddy_slot_prefab, daddy_slot_prefab.transform.parent);
                daddy_slots.Add(ret);
                ret.gameObject.SetActive(true);
                return ret;
            }
            else
            {
                daddy_slots[id].gameObject.SetActive(true);
                return daddy_slots[id];
            }
        }
    }
}
