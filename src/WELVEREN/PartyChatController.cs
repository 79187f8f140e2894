using System;
using Multiplayer;
using UnityEngine;
using UnityAOT;
using XB1;
using WELVEREN;

namespace WELVEREN
{
    /// <summary>
    /// Wrap-all class for the party chat integration. All PartyChat-related functionality outside this class is just wrappers.
    /// </summary>
    public class PartyChatController
    {
        public delegate void OnPartyChatControllerChangedDelegate();

        private static bool isInit = false;

        /// <summary>
        /// Singleton. Returns the PartyChatView object for this title, or null if none can be found.
        /// </summary>
        public static PartyChatView CurrentPartyChatView { get; set; }

        /// <summary>
        /// Fired when the CurrentPartyChatView variable has been updated
        /// </summary>
        public static event OnPartyChatControllerChangedDelegate OnCurrentPartyChatViewChanged;

        /// <summary>
        /// Manual startup since this class is part of the global lazy-instantiation logic and since actions performed
        /// should occur on known schedule (at least one frame before usage)
        /// </summary>
        public static void Startup()
        {
            // The event handlers are registered only after PartyChat.Create. isInit is set last,
            // and refreshes are refused until then.
            Multiplayer.PartyChat.Create();
            RegisterEventHandlers();
            isInit = true;
        }

        /// <summary>
        /// Acquire a (new) PartyChatView object (represents the chat of all users in the party, their active titles and state, among other things)
        /// </summary>
        /// <param name="callback">Invoked when the chat object has been received or something went wrong. Allows to perform something after the call</param>
        public static void RefreshPartyChatViewAsync(OnPartyChatControllerChangedDelegate callback = null)
        {
            if (!isInit)
            {
                OnScreenLog.Add("Please call PartyChatController.Startup() at least one frame before attempting to call RefreshPartyChatViewAsync!");
                return;
            }

            // The callback runs whether or not the query succeeds. Exceptions inside it are logged
            // and not thrown.
            var refreshOp = Multiplayer.PartyChat.GetPartyChatViewAsync((partyChatView, op) =>
            {
                try
                {
                    if (op.Success)
                    {
                        OnScreenLog.Add("    . Chat view query returned: " + (partyChatView != null ? partyChatView.ToString() : "none"));
                        CurrentPartyChatView = partyChatView;
                        if (OnCurrentPartyChatViewChanged != null) { OnCurrentPartyChatViewChanged(); }
                    }
                    else
                    {
                        OnScreenLog.Add("    . Failed to retrieve party chat view");
                    }

                    if (callback != null) { callback(); }
                }
                catch (System.Exception ex)
                {
                    OnScreenLog.Add("RefreshPartyChatViewAsync/GetPartyChatViewAsync Exception: " + ex.Message);
                }
            });

            if (refreshOp == null)
            {
                OnScreenLog.Add("Failed to refresh the party chat view, are my parameters correct?");
            }
        }

        /// <summary>
        /// Registers this controller class to any events that it handles.
        /// </summary>
        public static void RegisterEventHandlers()
        {
            Multiplayer.PartyChat.OnPartyChatViewChanged += PartyChat_OnPartyChatViewChanged;
        }

        /// <summary>
        /// Removes this controller class to any events that it was previously registered to.
        /// </summary>
        public static void UnregisterEventHandlers()
        {
            Multiplayer.PartyChat.OnPartyChatViewChanged -= PartyChat_OnPartyChatViewChanged;
        }

        /// <summary>
        /// Fires when there's internal updates to parties that the title is a member of (including local user joining or leaving of the party, members state changing, etc)
        /// </summary>
        /// <param name="payload">The new state of the party chat</param>
        private static void PartyChat_OnPartyChatViewChanged(PartyChatView payload)
        {
            OnScreenLog.Add(">>>> Party chat view changed: " + (payload == null ? "null" : payload.Members.Length.ToString()));
            // A null payload is stored as it is, so CurrentPartyChatView can become null.
            CurrentPartyChatView = payload;
            if (OnCurrentPartyChatViewChanged != null) { OnCurrentPartyChatViewChanged(); }
        }
    }
}
