/*
 * Computes level XP thresholds: level n needs n*100 + 100 XP to advance, and the relative XP
 * subtracts the totals for all earlier levels.
 */
namespace WELVEREN
{
    public class LevelInfo
    {
        public static int GetXPNeededForNextLevel(int currentLevel)
		{
            return currentLevel * 100 + 100;
		}

        public static int GetCurrentRelativeXP(int totalXP, int currentLevel)
		{
            int nextLevels = 0;
			for (int i = 0; i < currentLevel; i++)
			{
				nextLevels += GetXPNeededForNextLevel(i);
			}

            // Example: at level 2 with 450 total XP, 100 + 200 is subtracted, leaving 150.
            return totalXP - nextLevels;
		}
	}
}
