/*
 * Holds a player's experience points, level and local player id from the constructor;
 * ConvertAndAddXP adds the given points to xp unchanged and logs a message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    [System.Serializable]
    public class Experience {

        int lvl;
        int xp;
        int player;

        public Experience(int curXp, int curLevel, int localId)
        {
            xp = curXp;
            lvl = curLevel;
            player = localId;
        }


        public void ConvertAndAddXP(int points)
        {
            int somethingLikeAPointValue = points;
            xp += somethingLikeAPointValue;

            Debug.Log("Updating level and xp");
        }
    }
}
