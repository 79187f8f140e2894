// Stand-in for the Steamworks.NET sample SteamManager: Initialized follows the setting STEAM_ENABLED=1.
public static class SteamManager
{
    public static bool Initialized => System.Environment.GetEnvironmentVariable("STEAM_ENABLED") == "1";
}
