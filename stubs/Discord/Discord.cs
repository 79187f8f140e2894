// Stand-in for the Discord GameSDK: the client is running only with the setting DISCORD_RUNNING=1; activities are kept and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Discord
{
    public enum Result
    {
        Ok,
        NotRunning
    }

    public enum CreateFlags
    {
        NoRequireDiscord = 1
    }

    public class ResultException : Exception
    {
        public readonly Result Result;

        public ResultException(Result result) : base("Discord result " + result)
        {
            Result = result;
        }
    }

    public struct PartySize
    {
        public int CurrentSize;
        public int MaxSize;
    }

    public struct ActivityParty
    {
        public string Id;
        public PartySize Size;
    }

    public struct ActivitySecrets
    {
        public string Join;
    }

    public struct Activity
    {
        public string State;
        public string Details;
        public bool Instance;
        public ActivityParty Party;
        public ActivitySecrets Secrets;
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);
        public delegate void ActivityJoinHandler(string secret);

        public static Activity? LastActivity;

        internal readonly List<Action> Pending = new List<Action>();

        static ActivityManager()
        {
            EngineLoop.OnReset += () => LastActivity = null;
        }

        /// <summary>
        /// Never raised by this stub; the GameSDK raises it when the user joins through Discord.
        /// </summary>
        public event ActivityJoinHandler OnActivityJoin;

        public uint SteamId { get; private set; }

        public void RegisterSteam(uint steamId)
        {
            SteamId = steamId;
        }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            LastActivity = activity;
            Debug.Log($"Discord activity: {activity.Details} / {activity.State} (instance {activity.Instance}, party {activity.Party.Id} {activity.Party.Size.CurrentSize}/{activity.Party.Size.MaxSize})");
            // Always reports Ok, on a later RunCallbacks, whatever the activity; the GameSDK
            // passes on Discord's answer.
            Pending.Add(() => callback(Result.Ok));
        }
    }

    public class Discord : IDisposable
    {
        readonly ActivityManager activities = new ActivityManager();

        public Discord(long clientId, ulong flags)
        {
            // clientId and flags are ignored; only this variable decides whether construction
            // throws.
            if (Environment.GetEnvironmentVariable("DISCORD_RUNNING") != "1")
            {
                throw new ResultException(Result.NotRunning);
            }
        }

        public ActivityManager GetActivityManager()
        {
            return activities;
        }

        public void RunCallbacks()
        {
            Action[] now = activities.Pending.ToArray();
            activities.Pending.Clear();
            foreach (Action a in now)
            {
                a();
            }
        }

        public void Dispose()
        {
            activities.Pending.Clear();
        }
    }
}
