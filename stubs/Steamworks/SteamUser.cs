// Stand-in for Steamworks.NET's CSteamID, SteamUser and SteamFriends: the user comes from the settings STEAM_ID and STEAM_PERSONA_NAME; overlays are logged and recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public static explicit operator ulong(CSteamID id)
        {
            return id.m_SteamID;
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            string id = Environment.GetEnvironmentVariable("STEAM_ID");
            // The ID comes from the STEAM_ID environment variable or a fixed value, not from the
            // running Steam client as in Steamworks.NET.
            return new CSteamID(string.IsNullOrEmpty(id) ? 76561190000000001UL : ulong.Parse(id));
        }
    }

    public static class SteamFriends
    {
        public static readonly List<string> Overlays = new List<string>();

        static SteamFriends()
        {
            EngineLoop.OnReset += Overlays.Clear;
        }

        public static string GetPersonaName()
        {
            string name = Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME");
            return string.IsNullOrEmpty(name) ? "SteamPlayer" : name;
        }

        public static void ActivateGameOverlay(string pchDialog)
        {
            Open(pchDialog);
        }

        public static void ActivateGameOverlayInviteDialogConnectString(string pchConnectString)
        {
            Open("invite " + pchConnectString);
        }

        public static void ActivateGameOverlayToUser(string pchDialog, CSteamID steamID)
        {
            Open(pchDialog + " " + steamID.m_SteamID);
        }

        /// <summary>
        /// Only records and logs the request; no overlay opens, unlike Steamworks.NET.
        /// </summary>
        static void Open(string overlay)
        {
            Overlays.Add(overlay);
            Debug.Log("Steam overlay: " + overlay);
        }
    }
}
