using UnityEngine;
using System;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Steamworks;
using Random = UnityEngine.Random;

namespace WELVEREN
{
    /// <summary>
    /// Controls the view profile menu
    /// </summary>
    public class ViewProfile_Menu : MonoBehaviour
    {
        /// <summary>
        /// Used to ask if you want to mute or block a player
        /// </summary>
        [SerializeField] 
        private WELVERENPromptMenu prompt;
        /// <summary>
        /// Displays the viewed player's name
        /// </summary>
        [SerializeField] private TextMeshProUGUI playerName_text;
        /// <summary>
        /// Mutes the viewed player
        /// </summary>
        [SerializeField] private WELVERENButton muteButton_button;
        /// <summary>
        /// Blocks the viewed player
        /// </summary>
        [SerializeField] private WELVERENButton blockButton_button;
        /// <summary>
        /// Opens the viewed player's platform profile
        /// </summary>
        [SerializeField] private WELVERENButton viewProfile_button;
        /// <summary>
        /// Kicks the viewed player
        /// </summary>
        [SerializeField] private WELVERENButton kickPlayer_button;
        /// <summary>
        /// Pressed by the kick confirmation with party member zero as the presser, so this menu
        /// closes after the kick goes through.
        /// </summary>
        [SerializeField] private WELVERENButton exitButton;
        /// <summary>
        /// Displays the viewed player's cosmetics
        /// </summary>
        [SerializeField] private PlayerDisplay_Image baby_display, daddy_display;
        /// <summary>
        /// Displays the viewed player's perks
        /// </summary>
        [SerializeField] private PerkDisplay baby_perks, daddy_perks;
        /// <summary>
        /// Display the viewed player's wins
        /// </summary>
        [SerializeField] private TextMeshProUGUI babyWins_text, daddyWins_text;

        /// <summary>
        /// What player are we viewing in this menu
        /// </summary>
        private Player player_viewed;
        /// <summary>
        /// Paired with player_viewed to tell apart local players who share one Photon player, since
        /// name, gamertag and wins lookups all take both.
        /// </summary>
        private int view_local_id;

        /// <summary>
        /// Held between opening the prompt and its confirm callback, because the callbacks take no
        /// arguments.
        /// </summary>
        private string toMuteGamertag;
        private string toBlockGamertag;

        /// <summary>
        /// The party member who asked to block, stored for OnBlock and RemoveBlock, which run later
        /// from the prompt.
        /// </summary>
        private PartyMember blocker;
        
        /// <summary>
        /// Opens the menu with the player's info on it.
        /// </summary>
        /// <param name="player"></param>
        public void ViewPlayer(LobbyPlayer player)
        {
            // Photon player plus local id is the key for every later lookup in this menu, so both
            // must be set before UpdateTexts runs.
            player_viewed = player.PhotonPlayer;
            view_local_id = player.LocalId;

            // Display all of the player's cosmetics
            baby_display.DisplayPlayer(player, CharacterType.Baby);
            daddy_display.DisplayPlayer(player, CharacterType.Daddy);
            
            // Display the player's perks
            baby_perks.Display(player, CharacterType.Baby);
            daddy_perks.Display(player, CharacterType.Daddy);

            // Show the platform button if we're both on the platform
            NetworkManager.Platform platform = NetworkPlayers.GetPlayersPlatform(player_viewed);
            // Only the button's GameObject is hidden; ViewPlatformProfile checks the platform
            // again in case it is reached some other way.
            viewProfile_button.Button.gameObject.SetActive(platform == NetworkManager.instance.platform);
            
            // Hide the mute button if this player is ourselves,
            // otherwise if we already muted that player it will show to unmute
            muteButton_button.gameObject.SetActive(!(player.PhotonPlayer == PhotonNetwork.LocalPlayer));
            
            // Show the block button if it's not us
            blockButton_button.gameObject.SetActive(!(player.PhotonPlayer == PhotonNetwork.LocalPlayer));
            
            // Show a kick player request if we're the master client
            kickPlayer_button.gameObject.SetActive(player.PhotonPlayer != PhotonNetwork.LocalPlayer && PhotonNetwork.IsMasterClient && !GameManager.InGame);
            
            // Display the player's wins
            babyWins_text.text = "BABY WINS: " + NetworkPlayers.GetBabyWins(player.PhotonPlayer, player.LocalId);
            // Wins are read once when the menu opens and are not refreshed by UpdateTexts.
            daddyWins_text.text = "DADDY WINS: " + NetworkPlayers.GetDaddyWins(player.PhotonPlayer, player.LocalId);
            
            
            // Update the texts
            UpdateTexts();
        }

        /// <summary>
        /// Refreshes the name and the mute and block labels from current state, so it runs again
        /// after every mute, unmute, block or unblock confirmation.
        /// </summary>
        private void UpdateTexts()
        {
            string name = NetworkPlayers.GetPlayersName(player_viewed, view_local_id);
            string gamertag = NetworkPlayers.GetGamertag(player_viewed, view_local_id);
            // Mute and block state are both keyed by gamertag, not by Photon player.
            bool muted = NetworkManager.instance.IsMuted(gamertag);
            bool blocked = PartyManager.instance.IsBlocked(gamertag);
            
            playerName_text.text = name;
            muteButton_button.SetText(muted ? "Unmute Player" : "Mute Player");
            blockButton_button.SetText(blocked ? "Unblock Player" : "Block Player");
        }

        /// <summary>
        /// Player wants to view their platform profile.
        /// If they're on the same platform, we display the platform's profile
        /// </summary>
        public void ViewPlatformProfile(PartyMember viewer)
        {
            // Ignore if the player on a different platform
            if (NetworkPlayers.GetPlayersPlatform(player_viewed) != NetworkManager.instance.platform)
            {
                // Reached only when the menu is opened on a player from a different platform.
                Debug.Log("Player's not on same platform");
                return;
            }
            
            // Expand the Steam profile if on steam
            if (SteamManager.Initialized)
            {
                Debug.Log("Viewing profile.");
                // The overlay is opened for the local user's own Steam ID, not for the viewed
                // player.
                SteamFriends.ActivateGameOverlayToUser("steamid", SteamUser.GetSteamID());
            }
        }
        
        /// <summary>
        /// Mutes the viewed player
        /// </summary>
        public void MutePlayer(PartyMember mutee)
        {
            string gamertag = NetworkPlayers.GetGamertag(player_viewed, view_local_id);
            // Stored here because RemoveMute and OnMute read it after the prompt closes, and the
            // viewed player may have changed by then.
            toMuteGamertag = gamertag;
            
            // Already muted means unmute
            if (NetworkManager.instance.IsMuted(gamertag))
            {
                // Uses the menu's own prompt when one is assigned, otherwise the shared static
                // Prompt, which needs a title as well.
                if (prompt)
                {
                    prompt.DisplayPrompt("Are you sure you want to unmute " + NetworkPlayers.GetPlayersName(player_viewed, view_local_id) + "?", "Yes Daddy", "No Daddy", RemoveMute, null);
                }
                else
                {
                    Prompt.DisplayPrompt("Mute", "Are you sure you want to unmute " + NetworkPlayers.GetPlayersName(player_viewed, view_local_id) + "?", "Yes Daddy", "No Daddy", RemoveMute, null);
                }
                return;
            }

            // The mute state was read before the prompt, so the confirmed action is the one chosen
            // when the button was pressed.
            if (prompt)
            {
                prompt.DisplayPrompt("Are you sure you want to mute " + NetworkPlayers.GetPlayersName(player_viewed, view_local_id) + "?", "Yes Daddy", "No Daddy", OnMute, null);
            }
            else
            {
                Prompt.DisplayPrompt("Unmute", "Are you sure you want to mute " + NetworkPlayers.GetPlayersName(player_viewed, view_local_id) + "?", "Yes Daddy", "No Daddy", OnMute, null);
            }
        }
        
        /// <summary>
        /// Confirm callback for the unmute prompt; unmutes toMuteGamertag as captured when the
        /// prompt opened.
        /// </summary>
        private void RemoveMute()
        {
            NetworkManager.instance.UnmutePlayer(toMuteGamertag);
            UpdateTexts();
        }
        
        private void OnMute()
        {
            NetworkManager.instance.MutePlayer(toMuteGamertag);
            UpdateTexts();
        }

        /// <summary>
        /// Block the viewed player for the blocking player
        /// </summary>
        /// <param name="blocker"></param>
        public void BlockPlayer(PartyMember blocker)
        {
            // The party member is stored now because the confirm callback runs later and gets no
            // arguments.
            this.blocker = blocker;

            string gamertag = NetworkPlayers.GetGamertag(player_viewed, view_local_id);
            toBlockGamertag = gamertag;
            string name = NetworkPlayers.GetPlayersName(player_viewed, view_local_id);
            
            // Prompt to remove if already blocked
            if (PartyManager.instance.IsBlocked(toBlockGamertag))
            {
                if (prompt)
                {
                    prompt.DisplayPrompt("Are you sure you want to unblock " + name + "?", "Yes Daddy", "No Daddy", RemoveBlock, null);
                }
                else
                {
                    Prompt.DisplayPrompt("Unlock Player", "Are you sure you want to unblock " + name + "?", "Yes Daddy", "No Daddy", RemoveBlock, null);
                }
                return;
            }
            
            // Prompt to verify we want to block them first
            if (prompt)
            {
                prompt.DisplayPrompt("Are you sure you want to block " + name + "?", "Yes Daddy", "No Daddy", OnBlock, null);
            }
            else
            {
                Prompt.DisplayPrompt("Block Player", "Are you sure you want to block " + name + "?", "Yes Daddy", "No Daddy", OnBlock, null);
            }
        }
        
        private void OnBlock()
        {
            // The member is looked up again in the party by game id, so the block is written to
            // that member's current save data.
            PartyMember blocker = PartyManager.instance.PartyMembers[this.blocker.GetGameId()];
            // Block lists live in each party member's profile save, so blocking affects only that
            // local member.
            blocker.GameSaveData.profileSave.BlockPlayer(this.blocker, toBlockGamertag);
            
            UpdateTexts();
        }

        private void RemoveBlock()
        {
            // Uses the same lookup as OnBlock, so blocking and unblocking hit the same save data.
            PartyMember blocker = PartyManager.instance.PartyMembers[this.blocker.GetGameId()];
            blocker.GameSaveData.profileSave.UnblockPlayer(this.blocker, toBlockGamertag);
            UpdateTexts();
        }

        /// <summary>
        /// Always uses the shared static Prompt, even when a menu prompt is assigned.
        /// </summary>
        public void KickPlayer()
        {
            Prompt.DisplayPrompt("Kick Player", "Are you sure you want to kick " + NetworkPlayers.GetPlayersName(player_viewed, view_local_id),
            "Yes Daddy", "No Daddy",
                delegate
                {
                    // Kicks first, then closes the menu, so the closed menu no longer points at a
                    // player still in the room.
                    NetworkManager.instance.KickPlayer(player_viewed);
                    // PartyMembers[0] is assumed to exist while this menu is open.
                    exitButton.Pressed(PartyManager.instance.PartyMembers[0]);
                }, null);
        }
    }
}
