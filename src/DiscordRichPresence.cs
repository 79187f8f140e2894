/*
 * Mirrors game state into a Discord rich-presence activity: one instance is loaded from the
 * "DISCORD" resource, Start connects to the Discord client, Update pumps its callbacks, and Photon
 * room callbacks fill in or clear the party size and join secret on the shared activity field
 * before pushing it. An exception from starting the client or running callbacks destroys the
 * object.
 */
using Discord;
using UnityEngine;
using WELVEREN;

public class DiscordRichPresence : RichPresence
{
    public static DiscordRichPresence instance;

    //Placeholder ids, set to the application's Discord client id and Steam app id
    const long DiscordApplicationId = 0;
    const uint SteamAppId = 0;

    Discord.Discord discord;
    /// <summary>
    /// Activity kept between callbacks; its Instance flag marks whether party and join data are
    /// currently published.
    /// </summary>
    Discord.Activity activity = new Discord.Activity
    {
        Details = "Who's Your Daddy",
        State = "In the menus",
    };

    protected override void UpdateRichPresence(string title, string details)
    {
        activity.Details = title;
        activity.State = details;
        UpdateActivity(activity);
    }

    /// <summary>
    /// Refuses a second load so the static instance stays the only one; the loaded prefab must
    /// carry this component.
    /// </summary>
    public static void Instantiate()
    {
        if(instance != null)
        {
            Debug.LogError("A DISCORD INSTANCE ALREADY EXISTS");
            return;
        }
        instance = Instantiate(Resources.Load<DiscordRichPresence>("DISCORD"));
    }

    protected override void Start()
    {
        base.Start();
        InitDiscord();

        // This local activity shadows the field, so the field's Instance flag stays false and
        // OnJoinedRoom can still publish the party.
        Discord.Activity activity = new Discord.Activity
        {
            Instance = true
        };

        UpdateActivity(activity);
    }

    private void OnDestroy()
    {
        discord?.Dispose();
    }

    public void UnlockDiscordPerks(int partyMemberId)
    {
        PartyMember member = PartyManager.instance.PartyMembers[partyMemberId];
        member.GameSaveData.profileSave.SetStat(member, ProfileSave.StatId.DISCORD, 1);
    }

    protected override void Update()
    {
        base.Update();
        try
        {
            discord?.RunCallbacks();
        }
        catch
        {
            Destroy(gameObject);
        }
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
        // Only custom rooms are published, and only once per stay, since Instance is set true
        // below and reset only in OnLeftRoom.
        if (!activity.Instance && NetworkManager.instance.GetCurrentRoomType() == NetworkManager.RoomType.Custom)
        {
            activity.Party = new ActivityParty
            {
                Id = PartyManager.instance.PartyMembers[0].WELVEREN_Name + " Party",
                Size = new PartySize
                {
                    CurrentSize = NetworkManager.instance.GetRealRoomCount(),
                    MaxSize = 8
                }
            };
            // The join secret is the Photon room name.
            activity.Secrets = new ActivitySecrets
            {
                Join = Photon.Pun.PhotonNetwork.CurrentRoom.Name
            };
            activity.Instance = true;
            UpdateActivity(activity);
        }
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        if (activity.Instance)
        {
            activity.Party = new ActivityParty
            {
                Id = string.Empty,
                Size = new PartySize
                {
                    CurrentSize = 0,
                    MaxSize = 0,
                }

            };
            activity.Secrets = new ActivitySecrets
            {
                Join = string.Empty,
            };
            activity.Instance = false;
            UpdateActivity(activity);
            Debug.Log("Leaving discord party");
        }
    }

    public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        base.OnRoomPropertiesUpdate(propertiesThatChanged);
        // Refreshes the player count on any room property change and resends the whole activity.
        activity.Party.Size.CurrentSize = NetworkManager.instance.GetRealRoomCount();
        UpdateActivity(activity);
    }

    void InitDiscord()
    {
        try
        {
            // NoRequireDiscord keeps startup from depending on a running Discord client; if
            // construction still throws, the object is destroyed.
            discord = new Discord.Discord(DiscordApplicationId, (ulong)Discord.CreateFlags.NoRequireDiscord);
            discord.GetActivityManager().RegisterSteam(SteamAppId);
            discord.GetActivityManager().OnActivityJoin += OnActivityJoin;
        }
        catch
        {
            Destroy(gameObject);
        }
    }

    void OnActivityJoin(string secret)
    {
        Debug.Log("joining with secret");
    }

    /// <summary>
    /// Every push goes through here; with no client it logs an error and skips, and the SDK's
    /// result callback is ignored.
    /// </summary>
    void UpdateActivity(Discord.Activity activity)
    {
        if (discord == null)
        {
            Debug.LogError("Discord is null!");
            return;
        }

        discord.GetActivityManager().UpdateActivity(activity, (res) =>
        {
            return;
        });
    }
}
