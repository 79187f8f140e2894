/*
 * Lists numeric identifiers for sound banks, busses, auxiliary busses and audio devices, with one
 * public static uint per name spread over four classes that only store values.
 */
namespace AK
{
    public class BANKS
    {
        public static uint INIT = 1355168291U;
        public static uint CHARACTERS = 1557941045U;
        public static uint MAIN = 3161908922U;
        public static uint THEHOUSE = 481244350U;
    }

    public class BUSSES
    {
        public static uint ENVIROMENT = 3909959462U;
        /// <summary>
        /// FIRE and SUGAR equal the SWITCHES values with the same names, so a bare number cannot
        /// show whether it names a bus or a switch.
        /// </summary>
        public static uint FIRE = 2678880713U;
        public static uint MASTER_AUDIO_BUS = 3803692087U;
        public static uint MUSIC = 3991942870U;
        public static uint NON_PLAYER_FEEDBACK = 3849096865U;
        public static uint PLAYER_FEEDBACK = 1518593979U;
        public static uint SFX = 393239870U;
        public static uint SUGAR = 3182330149U;
        public static uint UI = 1551306167U;
    }

    public class AUX_BUSSES
    {
        public static uint GARAGE_REVERB = 817005157U;
        public static uint KITCHEN_REVERB = 2672898618U;
        public static uint LAUNDRY_ROOM_REVERB = 3179684033U;
        public static uint LIVING_ROOM_REVERB = 304014307U;
        public static uint OUTSIDE_REVERB = 2146309781U;
        public static uint SECRET_HALLWAY_REVERB = 2374312213U;
        public static uint SHED_REVERB = 701306966U;
    }

    public class AUDIO_DEVICES
    {
        /// <summary>
        /// NO_OUTPUT and SYSTEM are the only two device ids offered.
        /// </summary>
        public static uint NO_OUTPUT = 2317455096U;
        public static uint SYSTEM = 3859886410U;
    }

}
