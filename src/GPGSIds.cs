/// <summary>
/// Static class of achievement ID strings, used as compile-time constants by field name.
/// </summary>
public static class GPGSIds
{
    public const string achievement_lifes_a_bleach = "ACHIEVEMENT_ID_LIFES_A_BLEACH";
    public const string achievement_good_daddy = "ACHIEVEMENT_ID_GOOD_DADDY";
}
