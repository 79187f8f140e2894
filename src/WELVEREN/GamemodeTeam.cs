/*
 * Per-match copy of a Team, holding its type, colour, name and tracked stats along with runtime
 * lists of characters and players and a death count. The constructor copies the stat list element
 * by element, so it does not share the source team's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Homebrew;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Photon.Pun;

using UnityEngine.SceneManagement;

namespace WELVEREN
{
    [Serializable]
    public class GamemodeTeam
    {
        public List<ProfileSave.StatId> toTrack;
        public List<Character> characters;
        public List<Player> activePlayers;
        public Team.TeamType type;

        public Color TeamColor;

        public string TeamName = string.Empty;
        
        /// <summary>
        /// Serialized so it shows in the inspector; only AddDeath changes it, by one per call.
        /// </summary>
        [SerializeField]
        [Foldout("Debug")]
        int Deaths = 0;
        public int CurrentDeaths { get { return Deaths; } }

        public GamemodeTeam(Team toCopy)
        {
            type = toCopy.type;
            characters = new List<Character>();
            activePlayers = new List<Player>();
            toTrack = new List<ProfileSave.StatId>();
            TeamColor = toCopy.TeamColor;
            TeamName = toCopy.TeamName;

            for (int i = 0; i < toCopy.toTrack.Count; i++)
            {
                toTrack.Add(toCopy.toTrack[i]);
            }
        }

        public override bool Equals(object obj)
        {
            return ((Team)obj).type == type;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void AddDeath()
        {
            Deaths++;
        }

        public string GetTeamName()
        {
            // With no name set, falls back to "Team " plus the type name, for example "Team Baby".
            if (string.IsNullOrEmpty(TeamName))
                return "Team " + type.ToString();

            return TeamName;
        }
    }
}
