/*
 * Editor-created asset holding one achievement's identifiers for several platforms, a linked
 * profile stat and the stat value required; it has no logic, so other code reads these fields
 * directly.
 */
using UnityEngine;
namespace WELVEREN
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Achievement")]
    [HelpURL("https://docs.example/achievement-setup")]
    public class Achievement_SO : ScriptableObject
    {
        [Header("Optional")]
        public ProfileSave.AchievementStatId achievementStatId;
        public string WELVERENIdentifier = "Enter our code identifier here";
        public string steam_id = "Enter id here";
        public string google_id = "";
        public int xboxIntegerId = 1;
        public int RequiredStat = 5;
    }
}
