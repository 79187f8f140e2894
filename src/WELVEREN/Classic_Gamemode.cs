/*
 * Picks a round winner by counting baby deaths. CharacterDied adds to a counter for each Baby that
 * dies. CheckForWinner uses one of two rules, chosen by AllowBabyRespawns. If respawns are off, it
 * checks whether every team-0 character is dead. If respawns are on, it compares the counter with
 * the points-to-win setting. A timeout always goes to 1.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Classic_Gamemode : GameMode
    {
        /// <summary>
        /// Counts Baby deaths seen by this instance; only the respawn rule reads it.
        /// </summary>
        private int baby_deaths;
        protected override void CharacterDied(Character c)
        {
            base.CharacterDied(c);

            if (c.characterType == CharacterType.Baby)
            {
                baby_deaths++;
            }
        }

        /// <summary>
        /// Returns 0 when a win condition holds, otherwise -1. With pointsToWin 3 and respawns on,
        /// the third baby death makes this return 0.
        /// </summary>
        protected override int CheckForWinner()
        {
            if (!AllowBabyRespawns)
            {
                bool foundTeam1 = false;
                bool teamAllDead = true;

                for (int i = 0; i < Character.ActiveCharacters.Count; i++)
                {
                    if(Character.ActiveCharacters[i].Team == 0)
                    {
                        foundTeam1 = true;
                        if (!Character.ActiveCharacters[i].dead)
                        {
                            teamAllDead = false;
                        }
                    }
                }

                // If no active character is on team 0, foundTeam1 stays false, so no winner is
                // declared even though teamAllDead is still true.
                if(foundTeam1 && teamAllDead)
                {
                    return 0;
                }
            }
            else
            {
                if(baby_deaths >= Settings.Options.pointsToWin)
                {
                    return 0;
                }
            }

            return -1;
        }

        protected override int GetTimeoutWinner()
        {
            return 1;
        }
    }
}
