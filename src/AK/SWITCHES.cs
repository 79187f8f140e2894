/*
 * Groups audio switch identifiers by the switch group they belong to. Each nested class holds a
 * GROUP id for the group and a nested SWITCH class with one id per value the group can take, so a
 * caller uses a GROUP id together with one of that group's SWITCH ids. All values are plain public
 * static uints, and nothing is computed or checked here.
 */
namespace AK
{
    /// <summary>
    /// Every group here has the same two-level shape, so adding a group means adding a class with a
    /// GROUP field and a nested SWITCH class.
    /// </summary>
    public class SWITCHES
    {
        public class BABY_INSTRUMENT_CHANGES
        {
            public class SWITCH
            {
                /// <summary>
                /// DANCE and NORMAL have the same numbers here as in DADDY_INSTRUMENT_CHANGES, so
                /// only the GROUP ids tell the two groups apart.
                /// </summary>
                public static uint DANCE = 1924791374U;
                public static uint NORMAL = 1160234136U;
                public static uint SWINGING = 2973888635U;
            }

            public static uint GROUP = 2154239641U;
        }

        public class BABY_INTERACTIVE
        {
            public class SWITCH
            {
                public static uint COLD = 3687161267U;
                public static uint ENDING = 3966194980U;
                public static uint FIRE = 2678880713U;
                /// <summary>
                /// NORMAL is 1160234136 in every group that has it, so a stored switch id alone
                /// does not show which group it belongs to; keep the GROUP id with it.
                /// </summary>
                public static uint NORMAL = 1160234136U;
                public static uint RIDINGDOG = 471046156U;
                public static uint SICK = 721332855U;
                public static uint SLEEP = 3671647190U;
                public static uint SUGAR = 3182330149U;
            }

            public static uint GROUP = 3955711712U;
        }

        public class DADDY_INSTRUMENT_CHANGES
        {
            public class SWITCH
            {
                public static uint DANCE = 1924791374U;
                public static uint NORMAL = 1160234136U;
            }

            public static uint GROUP = 290176577U;
        }

        public class DADDY_INTERACTIVE
        {
            public class SWITCH
            {
                /// <summary>
                /// These are the BABY_INTERACTIVE values without COLD and RIDINGDOG, and each
                /// shared name keeps the same number as there.
                /// </summary>
                public static uint ENDING = 3966194980U;
                public static uint FIRE = 2678880713U;
                public static uint NORMAL = 1160234136U;
                public static uint SICK = 721332855U;
                public static uint SLEEP = 3671647190U;
                public static uint SUGAR = 3182330149U;
            }

            public static uint GROUP = 775647736U;
        }

        public class DN_DADDY_HEALTH
        {
            public class SWITCH
            {
                /// <summary>
                /// Entries are in alphabetical order, with FIFTY before FULL and TWENTYFIVE last,
                /// and each is read by its name, so the order of the fields has no effect.
                /// </summary>
                public static uint FIFTY = 614582933U;
                public static uint FULL = 2510516222U;
                public static uint SEVENTYFIVE = 3601838981U;
                public static uint TWENTYFIVE = 3772991054U;
            }

            public static uint GROUP = 1554252161U;
        }

        public class DOG_INTERACTIVE
        {
            public class SWITCH
            {
                public static uint DIARRHEA = 2089330853U;
                public static uint NORMAL = 1160234136U;
            }

            public static uint GROUP = 1530909884U;
        }

        public class GENERATORS_REPAIRED
        {
            public class SWITCH
            {
                /// <summary>
                /// INTENSITY1 to INTENSITY3 are the consecutive numbers 3203639341 to 3203639343,
                /// but each is still a separate field, and nothing here defines reaching one by
                /// adding 1 to another.
                /// </summary>
                public static uint INTENSITY1 = 3203639341U;
                public static uint INTENSITY2 = 3203639342U;
                public static uint INTENSITY3 = 3203639343U;
            }

            public static uint GROUP = 1919446142U;
        }

        public class INSIDE_OUTSIDE
        {
            public class SWITCH
            {
                public static uint CAR_FIRST_PERSON = 2543775490U;
                public static uint INSIDE = 3553349781U;
                public static uint OUTSIDE = 438105790U;
            }

            public static uint GROUP = 1601474789U;
        }

        public class PENTABABY_LOCATION
        {
            public class SWITCH
            {
                public static uint PENTABABY_NOT_SAME_ROOM = 2100816704U;
                public static uint PENTABABY_SAME_ROOM = 992355398U;
            }

            public static uint GROUP = 872001247U;
        }

        public class ROOMS
        {
            public class SWITCH
            {
                /// <summary>
                /// AUX_BUSSES has a reverb entry with a similar name for each of these six rooms,
                /// plus OUTSIDE_REVERB. Nothing in the code links the two lists, and their numbers
                /// differ.
                /// </summary>
                public static uint GARAGE = 311707310U;
                public static uint KITCHEN = 1586158131U;
                public static uint LAUNDRY = 3283078580U;
                public static uint LIVINGROOM = 28587383U;
                public static uint SECRET_HALLWAY = 1869024830U;
                public static uint SHED = 83636183U;
            }

            public static uint GROUP = 1359360203U;
        }

        public class SKINS
        {
            public class SWITCH
            {
                public static uint BABY_DADDYS_NIGHTMARE = 2142079059U;
                public static uint PENTABABY = 2196570223U;
                public static uint REGULAR = 2628937827U;
                public static uint SKELETON = 3478279848U;
            }

            public static uint GROUP = 4194687717U;
        }

        public class STRENGTH
        {
            public class SWITCH
            {
                public static uint HARD = 3599861390U;
                public static uint LIGHT = 1935470627U;
                public static uint MEDIUM = 2849147824U;
            }

            public static uint GROUP = 1008270286U;
        }

        public class SURFACES
        {
            public class SWITCH
            {
                public static uint CARPET = 2412606308U;
                public static uint CONCRETE = 841620460U;
                public static uint DRY_GRASS = 2115911719U;
                public static uint GRASS = 4248645337U;
                public static uint METAL = 2473969246U;
                public static uint PATEO = 2857553584U;
                public static uint POOL_BOARD = 1693169650U;
                public static uint SNOW = 787898836U;
                public static uint SOFA = 670602580U;
                public static uint WOOD = 2058049674U;
            }

            public static uint GROUP = 3714303081U;
        }

        public class TRASHBAG
        {
            public class SWITCH
            {
                /// <summary>
                /// FULL has the same number as DN_DADDY_HEALTH.SWITCH.FULL.
                /// </summary>
                public static uint EMPTY = 3354297748U;
                public static uint FULL = 2510516222U;
            }

            public static uint GROUP = 2961431577U;
        }

        public class TRASHCAN_ROLL
        {
            public class SWITCH
            {
                public static uint FAST = 2965380179U;
                public static uint NORMAL = 1160234136U;
            }

            public static uint GROUP = 644413417U;
        }

        public class TRUMPET
        {
            public class SWITCH
            {
                /// <summary>
                /// Names that end in 1, 2 or 3 share a base name, and their numbers differ only in
                /// the lowest digits; for example, C1, C2 and C3 are 1853303301, 1853303302 and
                /// 1853303303. Each value still has to be read from its own field.
                /// </summary>
                public static uint A1 = 1886858603U;
                public static uint A2 = 1886858600U;
                public static uint AB1 = 1134309145U;
                public static uint AB2 = 1134309146U;
                public static uint B1 = 1870081014U;
                public static uint B2 = 1870081013U;
                public static uint BB1 = 496612494U;
                public static uint BB2 = 496612493U;
                public static uint C1 = 1853303301U;
                public static uint C2 = 1853303302U;
                public static uint C3 = 1853303303U;
                public static uint D1 = 1836525712U;
                public static uint D2 = 1836525715U;
                public static uint DB1 = 362097352U;
                public static uint DB2 = 362097355U;
                public static uint E1 = 1819748159U;
                public static uint E2 = 1819748156U;
                public static uint EB1 = 731057973U;
                public static uint EB2 = 731057974U;
                public static uint F1 = 1802970442U;
                public static uint F2 = 1802970441U;
                public static uint G1 = 1786192857U;
                public static uint G2 = 1786192858U;
                public static uint GB1 = 596439567U;
                public static uint GB2 = 596439564U;
            }

            /// <summary>
            /// TRUMPET has 25 values, the most of any group here, and all of them sit under this
            /// one GROUP id.
            /// </summary>
            public static uint GROUP = 1621767960U;
        }
    }

}
