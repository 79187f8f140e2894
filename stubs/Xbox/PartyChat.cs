// Stand-in for the Xbox plugins' party chat (Multiplayer), async ops (UnityAOT, UnityPlugin): no console here, so no party chat view is ever available.
using System;

namespace UnityPlugin
{
    public enum AsyncStatus
    {
    }
}

namespace UnityAOT
{
    public class ActionAsyncOp
    {
        public bool Success { get; }
    }
}

namespace Multiplayer
{
    using UnityAOT;

    public class PartyChatView
    {
        public string[] Members { get; } = new string[0];
    }

    public static class PartyChat
    {
        public static event Action<PartyChatView> OnPartyChatViewChanged;

        public static void Create()
        {
        }

        public static ActionAsyncOp GetPartyChatViewAsync(Action<PartyChatView, ActionAsyncOp> callback)
        {
            return null;
        }
    }
}
