/*
 * Fills one team's panel on the end-game screen. Setup sets the team name and colour from the
 * gamemode save, then resets and hides every stat column and player box. GetPlayerBox and
 * GetStatColumn hand out boxes by index. When the index is past the pooled list, they clone the
 * first entry under the same parent, so the lists grow on demand and element 0 must exist as the
 * template.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace WELVEREN
{
    public class EndScreen_Team : MonoBehaviour
    {
        public TextMeshProUGUI teamName;
        public Image teamColor;
        public List<EndScreen_Player> players;
        public List<EndScreen_Stat> statColumns;

        public void Setup(GameResults results, int teamId, GamemodeSettings_JSON save)
        {
            // teamId indexes save.teams directly, so it must be within that array's range.
            teamName.text = save.teams[teamId].GetTeamName();
            teamColor.color = save.teams[teamId].TeamColor;

            for(int i = 0; i < statColumns.Count; i++)
            {
                statColumns[i].ResetStats();
                statColumns[i].gameObject.SetActive(false);
            }

            for(int i = 0; i < players.Count; i++)
            {
                players[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Any id at or beyond Count gets a single new clone. For example, id 7 with 3 boxes adds
        /// one box at index 3 and returns it, not a box at index 7.
        /// </summary>
        EndScreen_Player GetPlayerBox(int id)
        {
            if(id < players.Count)
            {
                return players[id];
            }

            //Make a new one if not
            var player = Instantiate(players[0], players[0].transform.parent);
            players.Add(player);

            return player;
        }

        EndScreen_Stat GetStatColumn(int id, ProfileSave.StatId StatId)
        {
            EndScreen_Stat col;
            if (id < statColumns.Count)
            {
                col = statColumns[id];
            }
            else
            {
                // The clone copies the template's current state, so ResetStats clears any stat
                // carried over before SetStat assigns the new one.
                col = Instantiate(statColumns[0], statColumns[0].transform.parent);
                col.ResetStats();
                statColumns.Add(col);
            }
            
            col.SetStat(StatId);
            col.gameObject.SetActive(true);

            return col;
        }
    } 
}
