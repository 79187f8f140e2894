/*
 * Groups sound event names in three nested enums: one for the Daddy character, one for the Baby,
 * and one for any character. Each member takes an implicit value that counts from zero in
 * declaration order. Inserting or reordering members therefore changes the values of every member
 * after it.
 */
namespace WELVEREN
{
    public static class SoundEvents
    {
        public enum DaddySoundEvents
        {
            Main_Daddy_Slap,
            Main_Daddy_Hit,
            Main_Daddy_Punch,
            Daddy_Eat_Big_Bite,
            Start_Daddy_Drinking_Loop,
            Stop_Daddy_Drinking_Loop,
            Daddy_Eat_Small_Bite,
            Daddy_Burp,
            Daddy_Electrocution,
            Daddy_Crawl_R,
            Daddy_Crawl_L,
            Daddy_Run_L,
            Daddy_Run_R,
            Daddy_Walk_R,
            Daddy_Walk_L,
            Daddy_Land,
            Daddy_Jump,
            /// <summary>
            /// The vape pull pair also ends the Baby enum and has the same values there, 17 and 18.
            /// </summary>
            General_Item_Vape_Pull,
            General_Item_Vape_Pull_Stop
        }

        public enum BabySoundEvents
        {
            Baby_Burp,
            Baby_Climb,
            Main_Baby_UnderwaterPlay,
            Main_Baby_UnderwaterStop,
            Baby_Eat_BigBite,
            /// <summary>
            /// Drinking uses separate start and stop members for a looping sound; here they are not
            /// next to each other (5 and 7).
            /// </summary>
            Baby_Drink_LoopStart,
            Baby_Eat_SmallBite,
            Baby_Drink_LoopStop,
            Baby_Walk_Run_L,
            Baby_Walk_Run_R,
            Baby_Jump,
            Baby_Land,
            Baby_Crawl_L,
            Baby_Crawl_R,
            Baby_Electrocution,
            Main_Baby_Punch,
            Main_Baby_Punch_Hit,
            General_Item_Vape_Pull,
            General_Item_Vape_Pull_Stop
        }

        public enum CharacterSoundEvents
        {
            Eat_Chicken,
            Objective_Failed,
            General_Item_PickUp,
            General_Move_Item,
            General_Item_Throw_Heavy,
            General_Item_Throw_Normal,
            General_Item_Throw_Light,
            Main_Chore_ScorePoint,
            Main_Chore_Started,
            Main_Chore_Finished,
            General_Item_Stab_Character,
            PowerUp_SpeedUp,
            PowerUp_SpeedDown
        }
    }
}
