/*
 * Networked custom-game lobby built on WELVERENLobby. The writing side streams the countdown
 * state, the team-switch permission and the room lock through Photon's observe callback. The
 * reading side mirrors these values and starts or cancels its own local countdown when the
 * received state changes. Only the master client may start a countdown or the game. Every client
 * rebuilds its rows from the room's player list, giving each party member of each player its own
 * row.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Homebrew;
using Photon.Realtime;

namespace WELVEREN
{
    public class Online_Lobby : WELVERENLobby, IPunObservable
    {
        [SerializeField] Color babyColor;
        [SerializeField] Color daddyColor;
        [SerializeField] RectTransform babbies;
        [SerializeField] RectTransform daddies;

        public WELVERENButton.PartyMemberEvent exitEvent;

        /// <summary>
        /// Writer and reader must use the same order: countdown, team-switch flag, then lock flag.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(p_Countdown);

                stream.SendNext(allowTeamSwitching);

                stream.SendNext(p_locked);
            }
            else if (stream.IsReading)
            {
                // Kept in a local instead of assigned, so the comparison below still sees the old
                // local state.
                Countdown newCountdown = (Countdown)stream.ReceiveNext();

                allowTeamSwitching = (bool)stream.ReceiveNext();
                p_locked = (bool)stream.ReceiveNext();

                if (newCountdown != p_Countdown)
                {
                    // Calls the base method directly because this class's override returns early
                    // on non-master clients.
                    if (newCountdown == Countdown.Counting)
                    {
                        base.BeginCountdown();
                    }
                    else if (newCountdown == Countdown.None)
                    {
                        // A received Complete starts or stops nothing here; locally, Complete is
                        // only set by TickCountdown.
                        CancelCountdown();
                    }
                }
            }
        }

        /// <summary>
        /// Only the master's countdown starts here; other clients start theirs from the stream.
        /// </summary>
        public override void BeginCountdown()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            base.BeginCountdown();
        }

        public void ExitMenu(PartyMember exitor)
        {
            if (CountdownState == Countdown.Counting)
            {
                CancelCountdown();
                return;
            }

            Prompt.DisplayPrompt("Exit", "Are you sure you want to exit the custom game?", "Yes Daddy", "No Daddy", QuitLobby);
        }

        void QuitLobby()
        {
            exitEvent?.Invoke(null);

			NetworkManager.instance.QuitCustomGame();
        }

        /// <summary>
        /// Replaces the base method entirely; non-master clients return without starting the map.
        /// </summary>
        protected override void BeginGame()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            Debug.Log("Beginning the online game...");

            MapSettings.StartGameWithMapSettings();
        }

        protected override void UpdateLobby()
        {
            base.UpdateLobby();

            gamemode_name.text = GamemodeSettings.instance.ActiveSettings.GamemodeName;

            // The count shown is the room's REALCOUNT custom property, not the number of Photon
            // players.
            players_in_lobby.text = PhotonNetwork.CurrentRoom.CustomProperties[NetworkManager.RoomProperties.REALCOUNT].ToString() + "/8";

            int i = 0;

            Photon.Realtime.Player[] players = PhotonNetwork.PlayerList;

            for (int j = 0; j < players.Length; j++)
            {
                // A Photon player can carry several local party members, and each one gets its own
                // slot. For example, players with party sizes 2 and 1 fill slots 0, 1 and 2, and
                // PoolUnusedSlots(3) hides the rest.
                int playerSize = NetworkPlayers.GetPlayersPartySize(players[j]);

                for(int party = 0; party < playerSize; party++)
                {
                    LobbyPlayer slot = GetPlayerSlot(i);
                    i++;

                    slot.SetPhotonPlayer(players[j], party);

                    // The team is looked up per party index, so members of one player can sit in
                    // different columns.
                    if (NetworkPlayers.GetPlayersTeam(players[j], party) == 0)
                    {
                        slot.transform.parent = babbies;
                        slot.SetBackgroundColor(babyColor);
                        slot.SetCharacterType(CharacterType.Baby);
                    }
                    else
                    {
                        slot.transform.parent = daddies;
                        slot.SetBackgroundColor(daddyColor);
                        slot.SetCharacterType(CharacterType.Daddy);
                    }
                }
            }

            PoolUnusedSlots(i);
        }
    }
}
