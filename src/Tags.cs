/// <summary>
/// Names tag values used by the project; most are ints, while Character, Fire and Water hold the
/// tag strings themselves, and all are reassignable static fields.
/// </summary>
public static class Tags
{
    public static int projectile = 0;
    public static int FxTemporaire = 1;
    /// <summary>
    /// Only the string entries can be passed directly where Unity compares tag names.
    /// </summary>
    public static string Character = "Character";
    public static int Object = 3;
    public static int Stair = 4;
    public static int Tappable = 5;
    public static int InteractionTap = 6;
    public static int IgnoreTap = 7;
    public static int Wall = 8;
    public static int ItemWheel = 9;
    public static int NavMeshOnly = 10;
    public static int Debug = 11;
    public static int Liquid = 12;
    public static int Climb = 13;
    public static int DaddyObject = 14;
    public static int BabyObject = 15;
    public static string Fire = "Fire";
    public static int Destoryable = 17;
    public static string Water = "Water";
    public static int Vehicle = 19;
}
