/*
 * Holds numeric identifiers for the game's audio parameters, one public static uint per name, so
 * callers can refer to a parameter by name instead of its raw number. Nothing here computes,
 * checks or changes the values.
 */
namespace AK
{
    /// <summary>
    /// Fields are static but neither const nor readonly, so an assignment anywhere changes the
    /// value that every later reader sees.
    /// </summary>
    public class GAME_PARAMETERS
    {

        public static uint ANIMAL_MILK_SPEED = 2345136017U;
        public static uint BABY_CAR_SPEED = 4175852710U;
        public static uint BABYBURNING = 2809479306U;
        public static uint BABYDROWNING = 3543724715U;
        public static uint BABYHEALTH = 340515583U;
        public static uint BABYSICKNESS = 3601708466U;
        public static uint CAR_SPEED = 4164958897U;
        public static uint DADDYBURNING = 1121824834U;
        public static uint DADDYDROWNING = 1808765955U;
        public static uint DADDYELECTROCUTED = 4094083126U;
        public static uint DADDYHEALTH = 4093580359U;
        public static uint DADDYSICKNESS = 156056538U;
        public static uint DISHWASHER_RUMBLE = 2769875955U;
        public static uint DN_BABY_DISTANCE_FROM_DADDY = 119747724U;
        public static uint DN_DADDY_DISTANCE_FROM_BABY = 189133484U;
        public static uint DN_DADDY_DISTANCE_FROM_PENTABABY = 2508003392U;
        /// <summary>
        /// DN_DADDY_HEALTH has the same value as SWITCHES.DN_DADDY_HEALTH.GROUP, so one number
        /// names both this parameter and that switch group.
        /// </summary>
        public static uint DN_DADDY_HEALTH = 1554252161U;
        public static uint DN_PENTABABY_DISTANCE_FROM_DADDY = 4134324096U;
        public static uint DRYER_SPEED = 3844771313U;
        public static uint LAWNMOWER_SPEED = 3319585891U;
        public static uint MASTER_VOLUME = 4179668880U;
        public static uint MUSIC_MULTIPLIER = 346721300U;
        public static uint MUSIC_VOLUME = 1006694123U;
        public static uint SFX_VOLUME = 1564184899U;
        public static uint TRAMPOLINE = 960094356U;
        public static uint UI_VOLUME = 1719345792U;
        public static uint WASTEBIN_SPEED = 532712536U;
        public static uint WATER_LEVEL = 290589761U;
    }
}
