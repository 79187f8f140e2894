/*
 * Unlocks Steam achievements for party members, using a list of Achievement_SO definitions held by
 * a single scene instance. Callers unlock directly by definition or by WELVEREN identifier. They
 * can also add to a stat through IncrementStatForAchievement, which unlocks once the stat meets
 * the definition's RequiredStat. Only the party member with LocalId 0 unlocks anything, and Steam
 * is called only when SteamManager reports it is initialized.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityAOT;

namespace WELVEREN
{
    using UnityPlugin;

    public class WELVERENAchievementManager : MonoBehaviour
    {
        public static WELVERENAchievementManager instance;
        
        public List<Achievement_SO> achievements;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A duplicate destroys its whole GameObject immediately, keeping the first
                // instance.
                DestroyImmediate(gameObject);
            }
        }

        public static void UnlockAchievement(PartyMember partyMember, Achievement_SO achievement)
        {
            if (partyMember == null)
            {
                Debug.LogError("Party member is null.");
                return;
            }

            if (achievement == null)
            {
                Debug.LogError("Error. Achievement does not exist.");
                return;
            }

            // Members other than LocalId 0 return here, so their unlocks never reach Steam.
            if (partyMember.LocalId != 0)
            {
                return;
            }

            if (SteamManager.Initialized)
            {
                // SetAchievement marks the achievement locally, and StoreStats sends the change to
                // Steam.
                Steamworks.SteamUserStats.SetAchievement(achievement.steam_id);
                Steamworks.SteamUserStats.StoreStats();
                Debug.Log("Unlocking achievement for steam: " + achievement.steam_id);
            }
            else
            {
                Debug.Log("Steam not initialized. Could not unlock: " + achievement.steam_id);
            }
        }

        public static void UnlockAchievement(PartyMember partyMember, string WELVERENIdentifier)
        {
            if (partyMember == null)
            {
                Debug.LogError("Party member is null.");
                return;
            }

            // The lookup result goes straight to the other overload, which does the null, local-id
            // and Steam checks.
            Achievement_SO foundAchievement = GetAchievementByWELVERENIdentifier(WELVERENIdentifier);
            UnlockAchievement(partyMember, foundAchievement);

            if (foundAchievement == null)
            {
                Debug.LogError("Error. Achievement: " + WELVERENIdentifier + " does not exist.");
                return;
            }
        }

        public static Achievement_SO GetAchievementByWELVERENIdentifier(string WELVERENIdentifier)
        {
            // Returns null when no manager has woken yet, so calls made before Awake find no
            // match.
            if (instance == null)
            {
                return null;
            }

            // Linear search that returns the first match, so a duplicated identifier resolves to
            // the earliest entry.
            for (int i = 0; i < instance.achievements.Count; i++)
            {
                if (WELVERENIdentifier == instance.achievements[i].WELVERENIdentifier)
                {
                    return instance.achievements[i];
                }
            }

            return null;
        }

        public static void IncrementStatForAchievement(PartyMember partyMember, string WELVERENIdentifier, ProfileSave.AchievementStatId statId, int increment = 1)
        {
            Debug.Log("Incrementing stat: " + statId.ToString() + " by " + increment.ToString());
            if(partyMember == null)
            {
                return;
            }

            // The stat is incremented for any non-null member, including those whose LocalId is
            // not 0, and even when the achievement lookup below fails.
            int currentStat = partyMember.GameSaveData.profileSave.IncrementAchievementStat(partyMember, statId, increment);
            Achievement_SO achievement = GetAchievementByWELVERENIdentifier(WELVERENIdentifier);

            if(achievement == null)
            {
                Debug.LogError("Achievement does not exist: " + WELVERENIdentifier);
                return;
            }

            if(partyMember.LocalId != 0)
            {
                return;
            }

            // Tests the returned total against the threshold. With RequiredStat 5, the increment
            // that takes the stat from 4 to 5 unlocks, and each later increment calls
            // UnlockAchievement again.
            if(currentStat >= achievement.RequiredStat)
            {
                UnlockAchievement(partyMember, achievement);
            }
        }

        private static void OnAchievementUpdated(UnityPlugin.AsyncStatus status, UnityAOT.ActionAsyncOp op)
        {

        }
    }
}
