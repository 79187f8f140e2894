/*
 * Asset holding named references to two achievement assets, reached by field rather than by
 * lookup.
 */
using UnityEngine;
namespace WELVEREN
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Achievement List")]
    public class AllAchievements_SO : ScriptableObject
    {
        public Achievement_SO BabysFirstSuicide;
        public Achievement_SO ImYourDaddy;
    }
}
