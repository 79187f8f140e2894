/*
 * Builds a fixed set of achievement definitions for one player and passes the same player id to
 * each. It exposes them as named fields and collects entries into the achievements list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class Achievements
	{
        public Achievement GoodDaddy;
        public Achievement LifesABleach;
        public Achievement BabysFirstSuicide;
        public Achievement ElectricBaby;
        
        public List<Achievement> achievements;

		public Achievements(int newPlayerId)
        {
            // Arguments follow the Achievement constructor order: name, description, needed count,
            // completed and uncompleted icon paths, player id, then four platform ids.
            GoodDaddy = new Achievement("Good Daddy", "Completed Your First Chore", 1, "completedIconPath", "newUncompletedIconPath",
                                        newPlayerId, "<GOOGLE_PLAY_ACHIEVEMENT_ID_1>", "ACHIEVEMENT_024", "2", "grp.000");
            LifesABleach = new Achievement("Life's a Bleach", "Drink 25 bottles of bleach", 5, "completedIconPath", "newUncompletedIconPath",
                                            newPlayerId, "<GOOGLE_PLAY_ACHIEVEMENT_ID_2>", "ACHIEVEMENT_025", "1", "grp.LifesABleach");
            // Entries without platform ids pass the literal text "null", not a null reference.
            BabysFirstSuicide = new Achievement("Baby's First: Suicide", "Commit your very fist suicide as a newborn", 1, "completedIconPath", "newUncompletedIconPath",
                                            newPlayerId, "null", "null", "null", "null");
            ElectricBaby = new Achievement("Electric Baby", "Shove 5 forks into power outlets", 5, "completedIconPath", "newUncompletedIconPath",
                                            newPlayerId, "null", "null", "null", "null");
            // The list is built per instance, so each player's Achievements holds its own objects.
            achievements = new List<Achievement>();
            achievements.Add(GoodDaddy);
            achievements.Add(LifesABleach);
            achievements.Add(BabysFirstSuicide);
        }
}
}
