/*
 * Gives each named game event a fixed 32-bit unsigned number, stored as a public static uint field
 * of a single class with no methods. Other code reads a field by name, such as
 * AK.EVENTS.BABY_JUMP, and passes the number on wherever an event ID is wanted. The static
 * initializers set the values before any field is first read. The values stay as set unless some
 * code assigns a field. The names fall into families, such as START and STOP entries, left and
 * right variants, numbered series and prefixed copies. The class links none of them, so every
 * field is simply its own number.
 */
namespace AK
{
    /// <summary>
    /// The class is not static, so new EVENTS() compiles, but the object it returns holds no
    /// instance data; every use goes through the type name. There is no static constructor, so the
    /// runtime may run the field initializers at any point before the first field read. Because the
    /// fields are static but not const, none can be used as a switch case label, an attribute
    /// argument or a default parameter value. Code that branches on an incoming ID has to compare
    /// with if statements or build its own lookup from these fields.
    /// </summary>
    public class EVENTS
    {
        /// <summary>
        /// Values can be anywhere in the uint range 0 to 4294967295. This one, 3137060257, is above
        /// int.MaxValue (2147483647). An unchecked cast to int therefore gives 3137060257 −
        /// 4294967296 = −1157907039, and a checked cast throws OverflowException. Code that stores
        /// or compares these IDs should keep them as uint so that equality still holds.
        /// </summary>
        public static uint ANIMAL_MILK_GROW = 3137060257u;

        public static uint ANIMAL_MILK_IMPACT = 1506373054u;

        public static uint ANIMAL_MILK_JUMP = 283704124u;

        /// <summary>
        /// ROLL_START and ROLL_STOP hold unrelated numbers, 2071027960 and 3063591940. Nothing in
        /// the class ties one to the other, and neither can be worked out from the other. Any
        /// pairing of a start with its stop lives entirely in calling code, which must name each
        /// field on its own.
        /// </summary>
        public static uint ANIMAL_MILK_ROLL_START = 2071027960u;

        public static uint ANIMAL_MILK_ROLL_STOP = 3063591940u;

        public static uint AQUARIUM_BREAK = 938465208u;

        public static uint ARMLEGS_IMPACT = 1311446307u;

        /// <summary>
        /// Each field is a writable static. An assignment such as EVENTS.BABY_BURP = 0 anywhere in
        /// the program changes the value that every later reader gets. Inside this class, the only
        /// writes are the initial values set here.
        /// </summary>
        public static uint BABY_BURP = 4267628301u;

        public static uint BABY_CAR_DRIVE = 3893417823u;

        public static uint BABY_CAR_ENTER = 3655581569u;

        public static uint BABY_CAR_HONK = 1160442659u;

        public static uint BABY_CAR_IMPACT = 1149099231u;

        public static uint BABY_CAR_JUMP = 1281999969u;

        public static uint BABY_CAR_LAND = 2423061182u;

        public static uint BABY_CAR_POWER_UP = 4168011328u;

        public static uint BABY_CAR_REVERSE = 3433700369u;

        public static uint BABY_CAR_STOP = 1690009765u;

        /// <summary>
        /// At 3896600 this value is far smaller than those around it. The class sets no limit
        /// beyond the uint range, though, so a small value like this and a large one like
        /// 4267628301 are read and passed on in the same way.
        /// </summary>
        public static uint BABY_CAR_WHEEL_TURN = 3896600u;

        public static uint BABY_CLIMB = 1987754715u;

        /// <summary>
        /// The left and right variants are separate fields with different values: 4247399212 for L
        /// and 4247399218 for R. There is no indexed or parameterised form. A caller that
        /// alternates sides must pick one of the two fields each time, for example with a boolean
        /// choosing between them.
        /// </summary>
        public static uint BABY_CRAWL_L = 4247399212u;

        public static uint BABY_CRAWL_R = 4247399218u;

        public static uint BABY_DEAD = 1904198886u;

        public static uint BABY_DISABLY_IMPACT = 1783091721u;

        /// <summary>
        /// Spelling is not uniform across families. The baby drink pair is BABY_DRINK_LOOPSTART and
        /// BABY_DRINK_LOOPSTOP, while the daddy drink pair further down is
        /// START_DADDY_DRINKING_LOOP and STOP_DADDY_DRINKING_LOOP. Callers must use each name
        /// exactly as declared, because a name built by analogy with a sibling will not compile.
        /// </summary>
        public static uint BABY_DRINK_LOOPSTART = 1836324593u;

        public static uint BABY_DRINK_LOOPSTOP = 1599142507u;

        public static uint BABY_EAT_BIGBITE = 4017723635u;

        public static uint BABY_EAT_SMALLBITE = 2660370536u;

        public static uint BABY_ELECTROCUTION = 2103605842u;

        public static uint BABY_FART = 1235573833u;

        public static uint BABY_GRABBED = 2161362103u;

        public static uint BABY_JUMP = 2558017592u;

        public static uint BABY_LAND = 3990861299u;

        public static uint BABY_POOP_START = 994813691u;

        public static uint BABY_POOP_STOP = 254788953u;

        /// <summary>
        /// This start and stop pair uses LOOP_START and LOOP_STOP with an underscore between the
        /// words, unlike the LOOPSTART spelling used for the drink pair above. The two values,
        /// 106774611 and 3494133009, are distinct, and the class does nothing to keep the two uses
        /// matched.
        /// </summary>
        public static uint BABY_PUKE_LOOP_START = 106774611u;

        public static uint BABY_PUKE_LOOP_STOP = 3494133009u;

        public static uint BABY_RESTRAINY_IMPACT = 1358071522u;

        public static uint BABY_VAPE_PULL = 3409280652u;

        public static uint BABY_WALK_RUN_L = 1743471996u;

        public static uint BABY_WALK_RUN_R = 1743471970u;

        public static uint BABY_WIN = 1705397958u;

        public static uint BABY_WIRE_JUMP = 354708406u;

        /// <summary>
        /// The BABYDISABLY_ entries come after BABY_WIRE_JUMP because the listing puts underscores
        /// ahead of letters. Field order has no effect on any value or on behavior. It only matters
        /// when someone looks for a name or decides where to insert a new one.
        /// </summary>
        public static uint BABYDISABLY_CHARGING = 1970998135u;

        public static uint BABYDISABLY_ELECTRICLOOP_START = 779152248u;

        public static uint BABYDISABLY_ELECTRICLOOP_STOP = 3726479236u;

        public static uint BABYDISABLY_FINISH_CHARGE = 1822376034u;

        public static uint BABYDISABLY_FIRE = 3848857554u;

        public static uint BABYDISABLY_INSERT = 2596228313u;

        /// <summary>
        /// TASER_START and TASER_STOP are a separate pair from ELECTRICLOOP_START and
        /// ELECTRICLOOP_STOP just above. Each of the four is its own number, so ending one loop
        /// with the stop field of the other passes a different ID from the one that belongs to it.
        /// </summary>
        public static uint BABYDISABLY_TASER_START = 3965032990u;

        public static uint BABYDISABLY_TASER_STOP = 3849367486u;

        public static uint BABYMONITOR_APPLY = 2615259888u;

        public static uint BABYMONITOR_BACKCLICK = 3777204003u;

        /// <summary>
        /// Several click-like fields exist, each with its own value: BABYMONITOR_CLICK is
        /// 3174938844, CLICK is 1584507803 and PHONE_CLICK is 716972274. Using one in place of
        /// another still compiles but passes a different number, so the compiler will not catch
        /// such a swap.
        /// </summary>
        public static uint BABYMONITOR_CLICK = 3174938844u;

        public static uint BABYMONITOR_OPEN = 1556755124u;

        public static uint BABYWARNING = 2248013599u;

        public static uint BACKCLICK = 841712880u;

        public static uint BALL_BLASTER_FIRE = 1393909143u;

        public static uint BALL_BLASTER_IMPACT = 1010405153u;

        /// <summary>
        /// HIT, IMPACT and SWING are three separate baseball bat fields with unrelated values. Code
        /// that handles one bat action does not get the others for free and has to name each field
        /// it needs.
        /// </summary>
        public static uint BASEBALL_BAT_HIT = 4256860319u;

        public static uint BASEBALL_BAT_IMPACT = 1508385630u;

        public static uint BASEBALL_BAT_SWING = 1429962442u;

        public static uint BASEBALL_HEADSHOT = 1983209402u;

        public static uint BASEBALL_IMPACT = 4277881106u;

        public static uint BATTERY_IMPACT = 1348133985u;

        public static uint BEACHBALL_IMPACT = 1028846950u;

        public static uint BEANBAG_BOUNCE = 4283428434u;

        public static uint BEANBAGCHAIR_BOUNCE = 2974847429u;

        public static uint BENCH_CLOSE = 1042483840u;

        public static uint BENCH_OPEN = 3917425076u;

        public static uint BINKY_IMPACT = 386186785u;

        public static uint BINKY_INSERT = 327317476u;

        public static uint BINKY_REMOVE = 2922630651u;

        public static uint BLEACH_IMPACT = 2831787177u;

        public static uint BLEND_BABY = 4036923341u;

        public static uint BLEND_ITEM = 3849288132u;

        public static uint BLENDER_GLASS_IMPACT = 2633102323u;

        public static uint BLENDER_IMPACT = 1223103600u;

        public static uint BLENDER_TURNOFF = 2174054346u;

        public static uint BLENDER_TURNON = 3488894252u;

        public static uint BODYIMPACT = 3973503727u;

        public static uint BOTTLE_IMPACT = 2547622882u;

        /// <summary>
        /// BURNINGSTART and BURNINGSTOP join the verb to the noun without an underscore. The
        /// FOODSIZZLE and FOODSIZZLESTOP pair further down does the same, while most other pairs
        /// use _START and _STOP. The exact spelling must be copied when referencing these fields.
        /// </summary>
        public static uint BURNINGSTART = 2664412358u;

        public static uint BURNINGSTOP = 1077518214u;

        public static uint BUTTON_OFF = 2030756375u;

        public static uint BUTTON_ON = 2409176675u;

        public static uint CABINET_CANT_OPEN = 1256319443u;

        public static uint CAR_BACKDOOR_CLOSE = 1338481160u;

        public static uint CAR_BACKDOOR_OPEN = 3438383212u;

        public static uint CAR_DOOR_CLOSE = 1824474609u;

        public static uint CAR_DOOR_OPEN = 1284657523u;

        public static uint CAR_HONK = 4227330338u;

        public static uint CAR_IMPACT = 1416914526u;

        public static uint CAR_KEY_INSERT = 3195916335u;

        public static uint CAR_KEY_OUT = 3231426996u;

        public static uint CAR_SKID = 2101189585u;

        public static uint CAR_SKID_STOP = 2290073908u;

        public static uint CAR_SPEED_UP = 2159908771u;

        public static uint CAR_START_ENGINE = 472197525u;

        public static uint CAR_STOP_ENGINE = 3417446705u;

        public static uint CAR_WHEELS_START = 1465444409u;

        public static uint CAR_WHEELS_STOP = 4067755155u;

        /// <summary>
        /// A stop partner is not always named after a _START field. Here CEILING_FAN_LOOP goes with
        /// CEILING_FAN_STOP, and DOG_RUN goes with DOG_RUN_STOP and CAR_SKID with CAR_SKID_STOP in
        /// the same way. The class enforces none of these pairings.
        /// </summary>
        public static uint CEILING_FAN_LOOP = 1583987729u;

        public static uint CEILING_FAN_STOP = 2478370607u;

        public static uint CHAINSAW_CUT = 3290119230u;

        public static uint CHAINSAW_CUT_STOP = 2311332957u;

        public static uint CHAINSAW_IMPACT = 838409360u;

        public static uint CHAINSAW_START = 4231012438u;

        public static uint CHAINSAW_STOP = 241462614u;

        public static uint CHAIR_BREAK = 3566011392u;

        public static uint CHICKEN_IMPACT = 627713655u;

        public static uint CHRISTMAS_MUSIC_START = 1900699158u;

        public static uint CHRISTMAS_MUSIC_STOP = 483466518u;

        public static uint CLICK = 1584507803u;

        public static uint CLOCK_AMBIENCE = 2324590036u;

        public static uint CLOCK_RING = 488282498u;

        public static uint CLOSE_PHONE = 811548842u;

        public static uint COLD_BABY = 1911802298u;

        /// <summary>
        /// COUNTDOWN1, COUNTDOWN2 and COUNTDOWN3 are three numbered fields with no array behind
        /// them. Code that picks one from a remaining count n has to map n to a field itself: n = 2
        /// selects COUNTDOWN2, whose value is 3329551164. A count outside 1 to 3 has no matching
        /// field in this class.
        /// </summary>
        public static uint COUNTDOWN1 = 3329551167u;

        public static uint COUNTDOWN2 = 3329551164u;

        public static uint COUNTDOWN3 = 3329551165u;

        public static uint CRAYON_IMPACT = 853028888u;

        public static uint CROWBAR_HIT = 1401973269u;

        public static uint CROWBAR_IMPACT = 3436144540u;

        public static uint CROWBAR_SWING = 2865386792u;

        public static uint DADDY_BURP = 3953295045u;

        public static uint DADDY_CRAWL_L = 1404013604u;

        public static uint DADDY_CRAWL_R = 1404013626u;

        public static uint DADDY_DEAD = 2126749310u;

        /// <summary>
        /// The daddy bite fields are spelled BIG_BITE and SMALL_BITE, with an underscore, whereas
        /// the baby ones above are BIGBITE and SMALLBITE. The OP_ copies keep the same split.
        /// </summary>
        public static uint DADDY_EAT_BIG_BITE = 2407593306u;

        public static uint DADDY_EAT_SMALL_BITE = 1700179327u;

        public static uint DADDY_ELECTROCUTION = 887663050u;

        public static uint DADDY_FART = 962817025u;

        public static uint DADDY_JUMP = 1133051792u;

        public static uint DADDY_LAND = 3639559819u;

        public static uint DADDY_PUKE_LOOP_START = 1537221979u;

        public static uint DADDY_PUKE_LOOP_STOP = 1568337721u;

        /// <summary>
        /// CORRECT, FAIL and SUCCES are three separate revive fields, used here with the names
        /// exactly as declared. Their values are 207391604, 1911820442 and 2108791296, and none of
        /// them can be derived from another.
        /// </summary>
        public static uint DADDY_REVIVE_CORRECT = 207391604u;

        public static uint DADDY_REVIVE_FAIL = 1911820442u;

        public static uint DADDY_REVIVE_SUCCES = 2108791296u;

        public static uint DADDY_RUN_L = 2386697590u;

        public static uint DADDY_RUN_R = 2386697576u;

        public static uint DADDY_VAPE_PULL = 2436265124u;

        public static uint DADDY_WALK_L = 2011034930u;

        public static uint DADDY_WALK_R = 2011034924u;

        /// <summary>
        /// DADDY_WAND_EXPLODE is 4293270744, near the top of the uint range. Cast unchecked to int
        /// it becomes 4293270744 − 4294967296 = −1696552. Keeping IDs as uint avoids having to work
        /// out such negative forms when comparing.
        /// </summary>
        public static uint DADDY_WAND_EXPLODE = 4293270744u;

        public static uint DADDY_WAND_IMPACT = 525295599u;

        public static uint DADDY_WAND_SHOOT = 303080246u;

        public static uint DADDY_WIN = 1953957390u;

        public static uint DADDY_WIRE_JUMP = 264160574u;

        public static uint DARTGUN_FIRE = 890603063u;

        public static uint DARTGUN_HIT = 2880606914u;

        public static uint DISHWASHER_BEEPOFF = 2846255623u;

        public static uint DISHWASHER_BEEPON = 3558878387u;

        public static uint DISHWASHER_BURSTOPEN = 2357146846u;

        public static uint DISHWASHER_CLOSE = 1090942280u;

        /// <summary>
        /// The dishwasher has eleven fields, and only some of them come in pairs. RUNNING pairs
        /// with RUNNING_STOP, SPRAY_START with SPRAY_END, BEEPON with BEEPOFF and OPEN with CLOSE.
        /// COUNTDOWN, BURSTOPEN and DRAWER_IN_OUT stand alone here with no stop partner in the
        /// class.
        /// </summary>
        public static uint DISHWASHER_COUNTDOWN = 3166252013u;

        public static uint DISHWASHER_DRAWER_IN_OUT = 4189250198u;

        public static uint DISHWASHER_OPEN = 2594319532u;

        public static uint DISHWASHER_RUNNING = 2589905489u;

        public static uint DISHWASHER_RUNNING_STOP = 2087306420u;

        public static uint DISHWASHER_SPRAY_END = 784716925u;

        public static uint DISHWASHER_SPRAY_START = 2520674998u;

        /// <summary>
        /// DN_ entries are not copies of their unprefixed namesakes. DN_DADDY_DEAD is 431137561
        /// while DADDY_DEAD is 2126749310. Adding or dropping the prefix therefore reaches a
        /// different number, and the class offers no way to get one from the other.
        /// </summary>
        public static uint DN_BABY_SCARE = 1474227783u;

        public static uint DN_DADDY_DEAD = 431137561u;

        public static uint DN_DADDY_SPAWN = 1150078068u;

        public static uint DN_PENTABABY_SPAWN = 2365433146u;

        /// <summary>
        /// The DNMUSIC_ fields give six start and stop pairs: CHASE, GAMEPLAY and PENTABABY, each
        /// in a BABY and a DADDY form. A caller choosing by side must pick among the named fields
        /// directly. For example, the stop for DNMUSIC_DADDY_CHASE_START (101711177) is
        /// DNMUSIC_DADDY_CHASE_STOP (3474878947).
        /// </summary>
        public static uint DNMUSIC_BABY_CHASE_START = 2998682565u;

        public static uint DNMUSIC_BABY_CHASE_STOP = 684986471u;

        public static uint DNMUSIC_BABY_GAMEPLAY_START = 2269614787u;

        public static uint DNMUSIC_BABY_GAMEPLAY_STOP = 1003649601u;

        public static uint DNMUSIC_BABY_PENTABABY_START = 1992787267u;

        public static uint DNMUSIC_BABY_PENTABABY_STOP = 2159300033u;

        public static uint DNMUSIC_DADDY_CHASE_START = 101711177u;

        public static uint DNMUSIC_DADDY_CHASE_STOP = 3474878947u;

        public static uint DNMUSIC_DADDY_GAMEPLAY_START = 3159355815u;

        public static uint DNMUSIC_DADDY_GAMEPLAY_STOP = 1513589965u;

        public static uint DNMUSIC_DADDY_PENTABABY_START = 4017489495u;

        public static uint DNMUSIC_DADDY_PENTABABY_STOP = 1617631549u;

        public static uint DOG_BARK = 2488400822u;

        public static uint DOG_EAT = 3225212198u;

        public static uint DOG_FOOTSTEP = 2791930618u;

        public static uint DOG_JUMP = 739184844u;

        public static uint DOG_LAND = 3941170415u;

        public static uint DOG_POOP = 4000654750u;

        public static uint DOG_POOP_STOP = 3401098877u;

        public static uint DOG_RUN = 3691881311u;

        public static uint DOG_RUN_STOP = 2896857322u;

        public static uint DRAWER_CLOSE = 3753111523u;

        public static uint DRAWER_OPEN = 850583253u;

        public static uint DRYER_BUTTON = 3734292756u;

        public static uint DRYER_COUNTDOWN = 3641075201u;

        public static uint DRYER_COUNTDOWN_STOP = 2021780036u;

        public static uint DRYER_DOOR_CLOSE = 4231346737u;

        public static uint DRYER_DOOR_OPEN = 1702554035u;

        public static uint DRYER_RUNNING = 2619419949u;

        public static uint DRYER_SHOOT_BABY = 2935597812u;

        public static uint DRYER_STOP_RUNNING = 1144518332u;

        public static uint EAT_CHICKEN = 1786474809u;

        public static uint EAT_PILLS = 1235610500u;

        public static uint EGG_BREAK = 1819916172u;

        public static uint EVIL_BOX_AMBIENCE_START = 955265489u;

        public static uint EVIL_BOX_AMBIENCE_STOP = 2989090251u;

        /// <summary>
        /// The charge-up family has three states rather than two. RESUME (372543358) has its own
        /// value and is not the START value (3054559893) reused. Code that pauses and continues
        /// must use RESUME by name if it wants that distinct ID.
        /// </summary>
        public static uint EVIL_BOX_CHARGE_UP_RESUME = 372543358u;

        public static uint EVIL_BOX_CHARGE_UP_START = 3054559893u;

        public static uint EVIL_BOX_CHARGE_UP_STOP = 2560176759u;

        public static uint EVIL_BOX_PENTABABY_SPAWN = 2069051604u;

        public static uint FALL_IMPACT = 113395731u;

        public static uint FIRE_EXTINGUISHER_IMPACT = 798594594u;

        public static uint FIREEXTINGUISHER_EMPTY = 2304415710u;

        public static uint FIREEXTINGUISHER_SPRAY = 2014350554u;

        public static uint FIREEXTINGUISHER_SPRAY_STOP = 1876703529u;

        /// <summary>
        /// FIREPLAY and FIREOFF are joined words with no underscore, like LIGHTERON and LIGHTEROFF
        /// further down. Name lookups must match this spelling exactly.
        /// </summary>
        public static uint FIREOFF = 205898616u;

        public static uint FIREPLAY = 2330771387u;

        public static uint FISH_FLAP = 562340007u;

        public static uint FLASHLIGHT_IMPACT = 2184721288u;

        public static uint FLASHLIGHT_OFF = 1126494853u;

        public static uint FLASHLIGHT_ON = 2033671033u;

        public static uint FLOATY_ADD = 2224802602u;

        public static uint FLOATY_IMPACT = 407744827u;

        public static uint FLOATY_REMOVE = 3860039725u;

        public static uint FLOUR_JAR_SMOKE = 3651509623u;

        public static uint FOODSIZZLE = 3120307468u;

        public static uint FOODSIZZLESTOP = 3903687812u;

        public static uint FOOTBALL_IMPACT = 994704983u;

        public static uint FOOTBALL_KICK = 1615354495u;

        public static uint FOOTBALL_PLAYER_HIT = 3232339644u;

        public static uint FREEZER_AMBIENCE_START = 3000689452u;

        public static uint FREEZER_AMBIENCE_STOP = 579530816u;

        public static uint FREEZER_CLOSE = 4156436203u;

        public static uint FREEZER_OPEN = 2321830189u;

        public static uint FRIDGE_CLOSE = 2578282063u;

        public static uint FRIDGE_OPEN = 2916123785u;

        public static uint FRUIT_SPLAT = 1017932992u;

        /// <summary>
        /// Only END fields exist for GAMEPLAY_MUSIC_BABY and GAMEPLAY_MUSIC_DADDY, with no matching
        /// start fields under those names. Any start entry for the same music must come from a
        /// differently named field, such as PLAY_BABY_MUSIC_1.
        /// </summary>
        public static uint GAMEPLAY_MUSIC_BABY_END = 486192114u;

        public static uint GAMEPLAY_MUSIC_DADDY_END = 3714890996u;

        public static uint GARAGE_DOOR_CLOSE = 429676340u;

        public static uint GARAGE_DOOR_IMPACT = 1964121278u;

        public static uint GARAGE_DOOR_OFF = 388675071u;

        public static uint GARAGE_DOOR_ON = 3042219947u;

        public static uint GARAGE_DOOR_OPEN = 1483201616u;

        public static uint GARAGE_DOOR_STOP = 3497506928u;

        public static uint GARDEN_HOSE_SPRAY = 3386626028u;

        public static uint GARDEN_HOSE_STOP = 4027632521u;

        public static uint GAS_CANISTER_IMPACT = 2450827845u;

        public static uint GASCAN_POUR = 3358712075u;

        public static uint GASCAN_STOP = 2555694397u;

        /// <summary>
        /// GENERAL_ fields sit beside more specific names for similar actions. For example,
        /// GENERAL_INTERACTABLE_CABINET_OPEN (3802594204) and METAL_CABINET_OPEN (1543801570) are
        /// different numbers, and the class does not relate the general entry to the specific one.
        /// </summary>
        public static uint GENERAL_DECOR_SHELVES_BREAK = 3874871500u;

        public static uint GENERAL_DECOR_SHELVES_CREAK = 332538501u;

        public static uint GENERAL_DOORS_MOVING = 1401945142u;

        public static uint GENERAL_INTERACTABLE_CABINET_CLOSE = 712241368u;

        public static uint GENERAL_INTERACTABLE_CABINET_OPEN = 3802594204u;

        public static uint GENERAL_INTERACTABLE_DOOR_SHUT = 789296360u;

        public static uint GENERAL_ITEM_OUTLETCOVER_PLACE = 3466963258u;

        public static uint GENERAL_ITEM_OUTLETCOVERS_REMOVE = 780374884u;

        public static uint GENERAL_ITEM_PICKUP = 1745476294u;

        public static uint GENERAL_ITEM_PLATE_BREAK = 748767954u;

        /// <summary>
        /// The smoke detector fields are six separate numbers for attach, remove, chirp and success
        /// steps. The class imposes no order among them, so any sequence, such as remove cover
        /// before remove battery, is kept only by the calling code.
        /// </summary>
        public static uint GENERAL_ITEM_SMOKEDETECTOR_ATTACHBATTERY = 1690606980u;

        public static uint GENERAL_ITEM_SMOKEDETECTOR_ATTACHCOVER = 723525610u;

        public static uint GENERAL_ITEM_SMOKEDETECTOR_CHIRP = 2074474698u;

        public static uint GENERAL_ITEM_SMOKEDETECTOR_REMOVEBATTERY = 2336067217u;

        public static uint GENERAL_ITEM_SMOKEDETECTOR_REMOVECOVER = 655258083u;

        public static uint GENERAL_ITEM_SMOKEDETECTOR_SUCCESS = 2132933459u;

        public static uint GENERAL_ITEM_THROW_HEAVY = 3504408722u;

        public static uint GENERAL_ITEM_THROW_LIGHT = 3273667367u;

        public static uint GENERAL_ITEM_THROW_NORMAL = 2635414988u;

        public static uint GENERAL_MOVE_ITEM = 217563489u;

        public static uint GENERATOR_OFF = 71779130u;

        public static uint GENERATOR_ON = 2635741372u;

        public static uint GLASS_BREAK = 4072963231u;

        public static uint GLASS_CABINET_CLOSE = 1689990811u;

        public static uint GLASS_CABINET_OPEN = 308769341u;

        public static uint GLASS_IMPACT = 773416244u;

        public static uint GRASS_MOVEMENT = 1286304315u;

        public static uint GRASS_MOVEMENT_STOP = 1506441366u;

        public static uint GRILL_OFF = 2098556649u;

        public static uint GRILL_ON = 1736174749u;

        public static uint HAMMER_HIT = 3098637357u;

        public static uint HAMMER_IMPACT = 582919588u;

        public static uint HAMMER_SWING = 2945414944u;

        public static uint HAND_VACUUM_IMPACT = 3943189853u;

        /// <summary>
        /// HEAD_CAMERA_EQUIP, HEAD_CAMERA_ON and HEAD_CAMERA_OFF are three fields. Turning on and
        /// off are their own values, separate from EQUIP.
        /// </summary>
        public static uint HEAD_CAMERA_EQUIP = 1212533482u;

        public static uint HEAD_CAMERA_OFF = 1362972241u;

        public static uint HEAD_CAMERA_ON = 2238248773u;

        public static uint HEADSHOT = 2632074263u;

        public static uint HIGHWAY_START = 1326463527u;

        public static uint HIGHWAY_STOP = 4125454925u;

        public static uint IRON_START = 2472199822u;

        public static uint IRON_STOP = 1562962670u;

        public static uint JARBREAK = 375681181u;

        /// <summary>
        /// The KETCHUP fields have START and STOP plus a third value, EMPTY (3053491647). The
        /// FIREEXTINGUISHER fields have an EMPTY entry in the same way, and nothing here connects
        /// EMPTY to either end of the pair.
        /// </summary>
        public static uint KETCHUP_EMPTY = 3053491647u;

        public static uint KETCHUP_START = 2461240400u;

        public static uint KETCHUP_STOP = 1474256956u;

        public static uint KITCHEN_SINK_DRAINED = 2370721971u;

        public static uint KITCHEN_SINK_TURNOFF = 1547032554u;

        public static uint KITCHEN_SINK_TURNON = 1999286732u;

        public static uint KITCHEN_SINK_WATEROFF = 603344702u;

        public static uint KITCHEN_SINK_WATERON = 3302320704u;

        public static uint KNIFE_STAB_PLAYER = 3367845301u;

        public static uint KNIFE_STAB_SURFACE = 2883911207u;

        public static uint KNIFE_WOBBLE = 3379131276u;

        public static uint LASER_LIGHT_HIT = 4184752161u;

        public static uint LASER_LIGHT_OFF = 3967084485u;

        public static uint LASER_LIGHT_ON = 514034617u;

        public static uint LAWNMOWER_IMPACT = 2417435620u;

        public static uint LAWNMOWER_NO_GAS = 3723897149u;

        public static uint LAWNMOWER_SHRED_START = 2377491769u;

        public static uint LAWNMOWER_SHRED_STOP = 2865722259u;

        public static uint LAWNMOWER_START = 3994001794u;

        public static uint LAWNMOWER_STOP = 4167335418u;

        public static uint LIGHTEROFF = 1224248821u;

        public static uint LIGHTERON = 3903636489u;

        public static uint LOBBY_MUSIC = 3660406607u;

        public static uint LOBBY_MUSIC_STOP = 1307963258u;

        public static uint LOCK_PLACED = 3747913240u;

        public static uint LOOSEJINGLE = 2741031262u;

        /// <summary>
        /// There are ten numbered fields, ANIMATION1 through ANIMATION10, listed in numeric order
        /// rather than text order, so ANIMATION10 comes last. With no array, code that picks an
        /// animation by an index i from 1 to 10 must map i to a field itself; i = 10 selects
        /// 743882836.
        /// </summary>
        public static uint MAIN_BABY_BLENDER_ANIMATION1 = 3566275724u;

        public static uint MAIN_BABY_BLENDER_ANIMATION2 = 3566275727u;

        public static uint MAIN_BABY_BLENDER_ANIMATION3 = 3566275726u;

        public static uint MAIN_BABY_BLENDER_ANIMATION4 = 3566275721u;

        public static uint MAIN_BABY_BLENDER_ANIMATION5 = 3566275720u;

        public static uint MAIN_BABY_BLENDER_ANIMATION6 = 3566275723u;

        public static uint MAIN_BABY_BLENDER_ANIMATION7 = 3566275722u;

        public static uint MAIN_BABY_BLENDER_ANIMATION8 = 3566275717u;

        public static uint MAIN_BABY_BLENDER_ANIMATION9 = 3566275716u;

        public static uint MAIN_BABY_BLENDER_ANIMATION10 = 743882836u;

        public static uint MAIN_BABY_BLENDER_DEATH = 3668260799u;

        public static uint MAIN_BABY_BLENDER_SPARK = 1662271054u;

        public static uint MAIN_BABY_PUNCH = 2697516968u;

        public static uint MAIN_BABY_PUNCH_HIT = 1517244238u;

        public static uint MAIN_BABY_UNDERWATERPLAY = 1058993677u;

        public static uint MAIN_BABY_UNDERWATERSTOP = 2176187995u;

        public static uint MAIN_CHORE_FINISHED = 101298569u;

        public static uint MAIN_CHORE_SCOREPOINT = 2340791635u;

        public static uint MAIN_CHORE_STARTED = 3282449810u;

        public static uint MAIN_DADDY_HIT = 1066664591u;

        public static uint MAIN_DADDY_PUNCH = 884947648u;

        public static uint MAIN_DADDY_SLAP = 1726442626u;

        /// <summary>
        /// The fade-out is its own field, MAINTHEMEFADEOUT (57038223), rather than a stop partner
        /// named MAIN_MENU_MUSIC_MAINTHEME_STOP. Nothing else in the class ends the main theme.
        /// </summary>
        public static uint MAIN_MENU_MUSIC_MAINTHEME = 3551266895u;

        public static uint MAIN_MENU_MUSIC_MAINTHEMEFADEOUT = 57038223u;

        /// <summary>
        /// MATCH_START has no MATCH_STOP in this class. Only the two strike variants, STRIKELIGHT
        /// and STRIKEWET, accompany it.
        /// </summary>
        public static uint MATCH_START = 243769941u;

        public static uint MATCH_STRIKELIGHT = 2978216771u;

        public static uint MATCH_STRIKEWET = 2917080499u;

        public static uint MEAT_BALL_SPLAT = 2271546273u;

        public static uint MEAT_IMPACT = 3721647089u;

        public static uint MENU_LOAD = 3222607803u;

        public static uint METAL_CABINET_CLOSE = 3061704758u;

        public static uint METAL_CABINET_OPEN = 1543801570u;

        public static uint MICROWAVE_BEEP = 2828498339u;

        public static uint MICROWAVE_DOORCLOSE = 1522624105u;

        public static uint MICROWAVE_DOOROPEN = 4268883643u;

        public static uint MICROWAVE_RUNNING = 3568018696u;

        public static uint MICROWAVE_RUNNINGSTOP = 1730355424u;

        public static uint NAIL_GUN_FIRE = 758382933u;

        public static uint NAIL_GUN_HIT_BABY = 3248226935u;

        public static uint NAIL_GUN_HIT_DAD = 3700365646u;

        public static uint NAIL_GUN_HIT_SURFACE = 2317492760u;

        public static uint NAIL_GUN_IMPACT = 606334339u;

        public static uint NIGHT_AMBIENCE_START = 4047723877u;

        public static uint NIGHT_AMBIENCE_STOP = 1037954183u;

        public static uint OBJECTIVE_FAILED = 391161742u;

        public static uint OIL_TANK_TURN_OFF = 3069545094u;

        public static uint OIL_TANK_TURN_OILOFF = 3965004128u;

        public static uint OIL_TANK_TURN_OILON = 4095569578u;

        public static uint OIL_TANK_TURN_ON = 955816u;

        /// <summary>
        /// OP_ fields repeat many unprefixed names but hold different numbers: OP_BABY_BURP is
        /// 1847463071 while BABY_BURP is 4267628301. Code choosing between the two forms must
        /// select the field explicitly.
        /// </summary>
        public static uint OP_BABY_BURP = 1847463071u;

        public static uint OP_BABY_CLIMB = 249639097u;

        public static uint OP_BABY_CRAWL_L = 923945634u;

        public static uint OP_BABY_CRAWL_R = 923945660u;

        public static uint OP_BABY_DRINK_LOOPSTART = 2269246327u;

        public static uint OP_BABY_DRINK_LOOPSTOP = 743376093u;

        public static uint OP_BABY_EAT_BIGBITE = 3634529081u;

        public static uint OP_BABY_EAT_SMALLBITE = 3056237674u;

        public static uint OP_BABY_ELECTROCUTION = 35806152u;

        public static uint OP_BABY_JUMP = 431828038u;

        public static uint OP_BABY_LAND = 2789446289u;

        public static uint OP_BABY_PUNCH = 97558818u;

        public static uint OP_BABY_WALK_RUN_L = 1551232694u;

        public static uint OP_BABY_WALK_RUN_R = 1551232680u;

        public static uint OP_BABY_WIRE_JUMP = 3332671260u;

        /// <summary>
        /// OP_BLENDER_ANIMATION1 to OP_BLENDER_ANIMATION10 match the MAIN_BABY_BLENDER_ANIMATION
        /// series by number, but their names also drop BABY_, not just the prefix. A table keyed by
        /// index would need both lists of ten entries written out. Entry 10 here is 3209636453.
        /// </summary>
        public static uint OP_BLENDER_ANIMATION1 = 1090073975u;

        public static uint OP_BLENDER_ANIMATION2 = 1090073972u;

        public static uint OP_BLENDER_ANIMATION3 = 1090073973u;

        public static uint OP_BLENDER_ANIMATION4 = 1090073970u;

        public static uint OP_BLENDER_ANIMATION5 = 1090073971u;

        public static uint OP_BLENDER_ANIMATION6 = 1090073968u;

        public static uint OP_BLENDER_ANIMATION7 = 1090073969u;

        public static uint OP_BLENDER_ANIMATION8 = 1090073982u;

        public static uint OP_BLENDER_ANIMATION9 = 1090073983u;

        public static uint OP_BLENDER_ANIMATION10 = 3209636453u;

        public static uint OP_BLENDER_DEATH = 324336526u;

        public static uint OP_BLENDER_SPARK = 3657248663u;

        public static uint OP_DADDY_BURP = 4127663507u;

        public static uint OP_DADDY_CRAWL_L = 2033273206u;

        public static uint OP_DADDY_CRAWL_R = 2033273192u;

        public static uint OP_DADDY_EAT_BIG_BITE = 4135447892u;

        public static uint OP_DADDY_EAT_SMALL_BITE = 1987942237u;

        public static uint OP_DADDY_ELECTROCUTION = 4098558532u;

        public static uint OP_DADDY_HIT = 162092853u;

        public static uint OP_DADDY_JUMP = 2892945874u;

        public static uint OP_DADDY_LAND = 2947098261u;

        public static uint OP_DADDY_PUNCH = 1260895670u;

        public static uint OP_DADDY_RUN_L = 3550224388u;

        public static uint OP_DADDY_RUN_R = 3550224410u;

        public static uint OP_DADDY_SLAP = 1023716064u;

        public static uint OP_DADDY_WALK_L = 624494708u;

        public static uint OP_DADDY_WALK_R = 624494698u;

        public static uint OP_EAT_CHICKEN = 546100515u;

        public static uint OP_GRASS_MOVEMENT = 1254160021u;

        public static uint OP_GRASS_MOVEMENT_STOP = 3133511544u;

        public static uint OP_STAB = 3932791187u;

        /// <summary>
        /// These OP_ drinking fields put START and STOP first, like the unprefixed pair further
        /// down. They are the only OP_ entries whose verb comes before the subject.
        /// </summary>
        public static uint OP_START_DADDY_DRINKING_LOOP = 3853840500u;

        public static uint OP_STOP_DADDY_DRINKING_LOOP = 47834326u;

        public static uint OP_THROW = 1077436477u;

        /// <summary>
        /// OPEN_PHONE and CLOSE_PHONE are spelled verb-first, while PHONE_APPLY, PHONE_CLICK and
        /// PHONE_BACK_CLICK are spelled noun-first. Nothing here links the phone fields into a
        /// group.
        /// </summary>
        public static uint OPEN_PHONE = 226082448u;

        public static uint OUTSIDE_AMBIENCE_START = 969153056u;

        public static uint OUTSIDE_AMBIENCE_STOP = 2045392716u;

        public static uint OVEN_CLOSEDOOR = 1186814398u;

        public static uint OVEN_DIAL_OFF = 2345227018u;

        public static uint OVEN_DIAL_ON = 1323184748u;

        public static uint OVEN_DRAWER_CLOSE = 4007486440u;

        public static uint OVEN_DRAWER_OPEN = 362048972u;

        public static uint OVEN_LOCK = 3488889335u;

        public static uint OVEN_OPENDOOR = 1393316586u;

        /// <summary>
        /// OVEN_RUNNING and OVEN_RUNNING_STOP follow the same pattern as DISHWASHER_RUNNING and
        /// DISHWASHER_RUNNING_STOP. The washer and dryer use WASHER_STOP_RUNNING and
        /// DRYER_STOP_RUNNING instead, so the stop name cannot be inferred from one family for
        /// another.
        /// </summary>
        public static uint OVEN_RUNNING = 2329804147u;

        public static uint OVEN_RUNNING_STOP = 4087026558u;

        public static uint OVEN_UNLOCK = 2735964386u;

        public static uint PAINT_CAN_EXPLODE = 4022180414u;

        public static uint PAINT_CAN_IMPACT = 860931337u;

        public static uint PAINT_CAN_SPLAT = 602409485u;

        public static uint PAN_IMPACT = 4194521603u;

        public static uint PAN_SIZZLE = 3477728384u;

        public static uint PAN_SIZZLE_STOP = 1144620975u;

        public static uint PAPER_IMPACT = 597837610u;

        public static uint PENTABABY_ACID_IMPACT = 1980793574u;

        public static uint PENTABABY_ACID_SPIT = 2437375682u;

        public static uint PENTABABY_CRY = 116560078u;

        /// <summary>
        /// The pentababy has two start and stop pairs, FIRE_BEAM and FIRE_CHARGE_UP, alongside
        /// single-shot fields. Each START has its STOP as a distinct value, for example 2395178885
        /// and 643523111 for the beam.
        /// </summary>
        public static uint PENTABABY_FIRE_BEAM_START = 2395178885u;

        public static uint PENTABABY_FIRE_BEAM_STOP = 643523111u;

        public static uint PENTABABY_FIRE_CHARGE_UP_START = 3446933650u;

        public static uint PENTABABY_FIRE_CHARGE_UP_STOP = 1338413386u;

        public static uint PENTABABY_LAUGH = 4223213845u;

        public static uint PENTABABY_POO_DASH = 4145067047u;

        public static uint PENTABABY_START_SUCKING = 3530753321u;

        public static uint PENTABABY_STOP_SUCKING = 3832517185u;

        public static uint PHONE_APPLY = 550676458u;

        public static uint PHONE_BACK_CLICK = 925682202u;

        public static uint PHONE_CLICK = 716972274u;

        public static uint PICTURE_BREAK = 3873705293u;

        public static uint PICTURE_IMPACT = 1757976494u;

        /// <summary>
        /// Fields beginning PLAY_ are named like actions, but each is still just a uint like every
        /// other field here. Reading one does nothing by itself; only the code that receives the
        /// number acts on it.
        /// </summary>
        public static uint PLAY_BABY_MUSIC_1 = 2616730654u;

        public static uint PLAY_CLASSICBABYMUSIC = 51498799u;

        public static uint PLAY_CLASSICDADDYMUSIC = 556121641u;

        public static uint PLAY_CLASSICTHEME = 1644367305u;

        public static uint PLAY_CLOSEEXPLOSION = 2254667287u;

        public static uint PLAY_DADDY_MUSIC_1 = 3480693780u;

        public static uint PLAY_FAIL = 2628159538u;

        public static uint PLAY_RANDOMSMALLEXPLOSION = 685942133u;

        public static uint PLAY_RANDOMWATEREXPLOSION = 1992437793u;

        public static uint PLAY_REVIVE_HEARTBEAT = 673517828u;

        public static uint PLAY_REVIVED = 465532807u;

        public static uint PLUNGER_HIT = 1367004088u;

        public static uint PLUNGER_REMOVE = 1005180313u;

        public static uint POOL_AMBIENCE = 1753698822u;

        public static uint POOL_AMBIENCE_STOP = 273157333u;

        public static uint POOL_FLOATY_OFF = 1864070447u;

        public static uint POOL_FLOATY_STUCK = 4168374828u;

        public static uint POOL_FURNITURE_IMPACT = 1925301809u;

        public static uint POOL_FURNITURE_JUMP = 4167199363u;

        public static uint POOL_FURNITURE_LAND = 3576266272u;

        public static uint POOL_GATE_OPEN = 3237860166u;

        public static uint POOL_JUMP = 1309444834u;

        public static uint POOL_NOODLE_HIT = 2161311897u;

        public static uint POOL_NOODLE_HIT_PLAYER = 3093435419u;

        public static uint POOL_NOODLE_SWING = 108741612u;

        public static uint POWEROUTLET_COVER_OFF = 3565579277u;

        public static uint POWEROUTLET_COVER_ON = 2590249153u;

        public static uint POWEROUTLET_EXPLOSION = 497759735u;

        /// <summary>
        /// POWERUP_SPEEDUP and POWERUP_SPEEDDOWN are two separate values, 3280641812 and
        /// 1161590419. The class does not define any order or link between them.
        /// </summary>
        public static uint POWERUP_SPEEDDOWN = 1161590419u;

        public static uint POWERUP_SPEEDUP = 3280641812u;

        public static uint PUKE_IMPACT_START = 2294724104u;

        public static uint PUKE_IMPACT_STOP = 2186902868u;

        public static uint PUMPKIN_BREAK = 1339053199u;

        public static uint RADIO_IMPACT = 3012627127u;

        public static uint RADIO_PLAY = 604612175u;

        public static uint RADIO_PLAY_SPOOKY = 3286165433u;

        public static uint RADIO_STOP = 3322242893u;

        public static uint RADIO_STOP_SPOOKY = 2808327623u;

        /// <summary>
        /// RAGDOLL_ON has no OFF counterpart in this class, so any code expecting such a field will
        /// not compile.
        /// </summary>
        public static uint RAGDOLL_ON = 2002282718u;

        public static uint RAIN_AMBIENCE_START = 829889719u;

        public static uint RAIN_AMBIENCE_STOP = 2325105693u;

        public static uint RAT_EATEN = 2529412060u;

        public static uint RAT_FOOTSTEPS = 2029814990u;

        public static uint RAT_SQUEAK = 3432201379u;

        public static uint RESTRAINY_BREAK = 2188357446u;

        public static uint RESTRAINY_GRAB = 2583119327u;

        public static uint RESTRAINY_ITEM = 2857543336u;

        public static uint RESTRAINY_LETGO = 3954201946u;

        public static uint ROOMTONE_START = 969757957u;

        public static uint ROOMTONE_STOP = 165727911u;

        public static uint RUBBERDUCK_QUACK = 1771583108u;

        public static uint SELECT = 1432588725u;

        /// <summary>
        /// SHINY_ITEM_START and SHINY_ITEM_STOP are an ordinary pair, 2846573081 and 901912051. As
        /// with every pair here, the class holds the numbers only and keeps no record of whether a
        /// start has been followed by a stop.
        /// </summary>
        public static uint SHINY_ITEM_START = 2846573081u;

        public static uint SHINY_ITEM_STOP = 901912051u;

        public static uint SHOWER_TURNOFF = 2850489262u;

        public static uint SHOWER_TURNON = 4055919120u;

        public static uint SILVERWARE_IMPACT = 1088495818u;

        public static uint SINGLE_BATTERY_IMPACT = 2303445084u;

        public static uint SLIDE_DOOR_CLOSE = 2866323218u;

        public static uint SLIDE_DOOR_OPEN = 1018204358u;

        public static uint SLIP = 686938995u;

        public static uint SNOW_AMBIENCE_START = 1584797846u;

        public static uint SNOW_AMBIENCE_STOP = 2044004502u;

        public static uint SNOWBALL_IMPACT = 1747864848u;

        public static uint SOAP_BUBBLE_POP = 1639734357u;

        public static uint SOAP_CLEAN_START = 985682099u;

        public static uint SOAP_CLEAN_STOP = 438947313u;

        public static uint SODA_IMPACT = 1635237335u;

        public static uint SODA_OPEN = 634873409u;

        public static uint STAB = 553997889u;

        /// <summary>
        /// The verb-first fields START_DADDY_DRINKING_LOOP, START_DRAWING, STOP_DADDY_DRINKING_LOOP
        /// and STOP_DRAWING appear under S because the listing sorts by the full name. As a result,
        /// each pair is split around the other.
        /// </summary>
        public static uint START_DADDY_DRINKING_LOOP = 4256798974u;

        public static uint START_DRAWING = 553963968u;

        public static uint STOP_DADDY_DRINKING_LOOP = 3499018948u;

        public static uint STOP_DRAWING = 2489223090u;

        public static uint STORAGE_BIN_IMPACT = 1932192791u;

        public static uint STORAGE_BIN_JUMP = 2039033209u;

        /// <summary>
        /// SUPER_VACUUM_ and SUPERSUCKER_ are two differently named families with unrelated values.
        /// The SUPERSUCKER group has more entries (charge hum, charger insert, no battery, shoot).
        /// Code must not assume that a field in one has a same-named match in the other.
        /// </summary>
        public static uint SUPER_VACUUM_START = 1421922033u;

        public static uint SUPER_VACUUM_STOP = 3953418859u;

        public static uint SUPER_VACUUM_SUCK = 3483792629u;

        public static uint SUPERSUCKER_CHARGEHUM = 1088708790u;

        public static uint SUPERSUCKER_CHARGEHUM_STOP = 3763440677u;

        public static uint SUPERSUCKER_FINISHCHARGE = 4040139189u;

        public static uint SUPERSUCKER_INSERT_CHARGER = 2855410044u;

        public static uint SUPERSUCKER_NOBATTERY = 161524412u;

        public static uint SUPERSUCKER_SHOOTBABY = 76417785u;

        public static uint SUPERSUCKER_START = 3531949940u;

        public static uint SUPERSUCKER_STOP = 596508904u;

        public static uint SUPERSUCKER_SUCKIN = 705208359u;

        public static uint SWIM_LOOP = 2109615682u;

        public static uint SWIM_LOOP_STOP = 943873473u;

        public static uint SWIM_STROKE = 961051132u;

        public static uint SWINGINGLIGHT_CREAK = 443311504u;

        public static uint TIME_UP = 4051042642u;

        public static uint TIRE_BOUNCE = 1249974766u;

        public static uint TOILET_AMBIENCE = 252293829u;

        public static uint TOILET_CLOSE = 3103910947u;

        public static uint TOILET_FLUSH = 3116711629u;

        public static uint TOILET_OPEN = 1091429909u;

        public static uint TOILET_PISSING = 585371862u;

        public static uint TOILET_PISSING_STOP = 3985632773u;

        public static uint TRAMPOLINE_JUMP = 314666987u;

        public static uint TRASH_BAG_DISPENSE = 2295757208u;

        public static uint TRASH_BAG_FILL = 2785694330u;

        public static uint TRASH_BAG_IMPACT = 3816549999u;

        public static uint TRASHCAN_CLOSE = 1426662460u;

        public static uint TRASHCAN_EMPTY = 2811810747u;

        public static uint TRASHCAN_ENTER_SIDE = 806621328u;

        public static uint TRASHCAN_ENTER_STANDING = 306017321u;

        public static uint TRASHCAN_FIRE_BABY = 410430263u;

        public static uint TRASHCAN_IMPACT = 1573117462u;

        public static uint TRASHCAN_JUMP = 1441177716u;

        public static uint TRASHCAN_ROLL = 644413417u;

        public static uint TRASHCAN_ROLL_STOP = 3988106204u;

        public static uint TRUMPET_IMPACT = 207350205u;

        public static uint TRUMPET_PLAY = 3311108545u;

        public static uint TRUMPET_STOP = 1336101015u;

        public static uint TV_WHITE_NOISE_START = 267412571u;

        public static uint TV_WHITE_NOISE_STOP = 1053627449u;

        public static uint URN_GHOST = 1159102138u;

        /// <summary>
        /// VAPE_PULL_STOP is the only stop-style field near BABY_VAPE_PULL (3409280652) and
        /// DADDY_VAPE_PULL (2436265124). The class does not say which of the two it belongs with,
        /// so any pairing lives in the calling code.
        /// </summary>
        public static uint VAPE_PUFFBABY = 4201438027u;

        public static uint VAPE_PUFFDADDY = 1111759127u;

        public static uint VAPE_PULL_STOP = 2403374930u;

        public static uint VASE_BREAK = 1169759466u;

        public static uint VENT_AMBIENCE = 3181543375u;

        public static uint VENT_IN = 4230841626u;

        public static uint VENT_OUT = 279184021u;

        public static uint WASHER_BUTTON = 1639571220u;

        public static uint WASHER_COUNTDOWN = 4148549633u;

        public static uint WASHER_COUNTDOWN_STOP = 2037628996u;

        public static uint WASHER_DOOR_CLOSE = 2585112625u;

        public static uint WASHER_DOOR_OPEN = 2210028467u;

        /// <summary>
        /// The washer fields mirror the dryer fields by name: BUTTON, COUNTDOWN, COUNTDOWN_STOP,
        /// DOOR_OPEN and DOOR_CLOSE, RUNNING, STOP_RUNNING and SHOOT_BABY. Every matching name
        /// still carries a different number, for example 260230957 for WASHER_RUNNING and
        /// 2619419949 for DRYER_RUNNING. The washer alone has SPRAY_WATER fields.
        /// </summary>
        public static uint WASHER_RUNNING = 260230957u;

        public static uint WASHER_SHOOT_BABY = 1289363700u;

        public static uint WASHER_SPRAY_WATER_START = 2903258150u;

        public static uint WASHER_SPRAY_WATER_STOP = 3594610278u;

        public static uint WASHER_STOP_RUNNING = 3917765820u;

        public static uint WASHING_ROOM_SINK_DRAIN = 3956704603u;

        public static uint WASHING_ROOM_SINK_OFF = 1797633878u;

        public static uint WASHING_ROOM_SINK_ON = 1975429656u;

        public static uint WASHING_ROOM_SINKWATER_OFF = 3757984743u;

        public static uint WASHING_ROOM_SINKWATER_ON = 3802266387u;

        public static uint WASTE_BIN_IMPACT = 2771674052u;

        public static uint WASTE_BIN_JUMP = 1264423354u;

        public static uint WASTE_BIN_LAND = 1907275869u;

        public static uint WASTE_BIN_ROLL = 2942053075u;

        public static uint WASTE_BIN_STOP = 483996378u;

        public static uint WATER_RISE = 3791822930u;

        public static uint WATER_RISE_STOP = 1457193713u;

        /// <summary>
        /// The three splash fields, LARGE, MEDIUM and SMALL, are separate values with no size
        /// parameter. Code choosing one from a measured size has to set its own thresholds and map
        /// each range to a field.
        /// </summary>
        public static uint WATER_SPLASHLARGE = 1333123169u;

        public static uint WATER_SPLASHMEDIUM = 1709299561u;

        public static uint WATER_SPLASHSMALL = 3111221161u;

        public static uint WINDOWCLEANER_SPRAY = 3903655515u;

        public static uint WINDY_AMBIENCE_START = 2727124506u;

        public static uint WINDY_AMBIENCE_STOP = 339812786u;

        public static uint WOODCHIPPER_BABY = 2896325184u;

        public static uint WOODCHIPPER_DOOR_IMPACT = 2723470257u;

        public static uint WOODCHIPPER_GRIND = 1078528654u;

        public static uint WOODCHIPPER_INSERT_KEY = 4052035619u;

        public static uint WOODCHIPPER_OFF = 355402715u;

        public static uint WOODCHIPPER_ON = 3097589607u;

        public static uint WOODCHIPPER_SPEW = 1888690401u;

        /// <summary>
        /// A new entry can follow the same form: a public static uint field with a u-suffixed
        /// literal. The suffix is not required, since an in-range constant such as 3896600 converts
        /// to uint implicitly and literals above 2147483647 are already uint. Field order here has
        /// no effect on behavior.
        /// </summary>
        public static uint WOODCHIPPER_TAKE_OUT_KEY = 3398179432u;
    }
}
