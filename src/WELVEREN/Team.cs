/*
 * Serializable team definition with a type, colour, name and list of stats to track. The copy
 * constructor builds a new stat list, while the type-and-list constructor keeps the caller's list
 * reference. Two teams are equal when both type and name match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    [Serializable]
    public class Team
    {
        public enum TeamType { Baby, Daddy }
        public List<ProfileSave.StatId> toTrack;

        public TeamType type;

        public Color TeamColor;

        public string TeamName = string.Empty;

        public Team(TeamType type, List<ProfileSave.StatId> toTrack)
        {
            this.type = type;
            this.toTrack = toTrack;
        }

        public Team(Team toCopy)
        {
            type = toCopy.type;
            TeamColor = toCopy.TeamColor;
            TeamName = toCopy.TeamName;

            toTrack = new List<ProfileSave.StatId>();

            for (int i = 0; i < toCopy.toTrack.Count; i++)
            {
                toTrack.Add(toCopy.toTrack[i]);
            }
        }

        public override bool Equals(object obj)
        {
            Team toCast = (Team)obj;

            // Both must match, so two Daddy teams with different names are unequal.
            return toCast.type == type && TeamName.Equals(toCast.TeamName);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public string GetTeamName()
        {
            // With no name set, falls back to the type name, for example "Team Daddy".
            if (string.IsNullOrEmpty(TeamName))
                return "Team " + type.ToString();

            return TeamName;
        }
    }
}
