/*
 * Steam variant of the party manager. Rewired player 0 also gets the keyboard and mouse. While
 * Steam is running, each new member gets the Steam user ID as its online ID, with its save ID and
 * default name built from that ID.
 */
using UnityEngine;
using Steamworks;
using Rewired;

namespace WELVEREN
{
    public class SteamPartyManager : PartyManager
    {
        protected override void AssignJoysticks()
        {
            base.AssignJoysticks();
            
            Player p = ReInput.players.GetPlayer(0);
            // The true argument removes the device from any other Rewired player.
            p.controllers.AddController(ReInput.controllers.Keyboard, true);
            p.controllers.AddController(ReInput.controllers.Mouse, true);
        }

        protected override PartyMember CreatePartyMember(int rewiredId)
        {
            PartyMember part = base.CreatePartyMember(rewiredId);

            if (SteamManager.Initialized)
            {
                string onlineID = "STEAM" + SteamUser.GetSteamID().m_SteamID.ToString();
                part.SetOnlineID(onlineID);
                // For example, Steam ID 123 with GameId 2 gives save ID "STEAM123_2" and the
                // persona name plus " 2"; GameId 0 keeps "STEAM123" and the bare persona name.
                string label = part.GameId > 0 ? part.GameId.ToString() : string.Empty;

                // Host does not need a new save file.
                if (part.GameId > 0)
                {
                    part.SetSaveID(onlineID + "_" + label);
                    part.SetDefaultName(SteamFriends.GetPersonaName() + " " + label);
                }
                else
                {
                    part.SetSaveID(onlineID);
                    part.SetDefaultName(SteamFriends.GetPersonaName());
                }
 
            }

            return part;
        }
    }
}
