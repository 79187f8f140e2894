/*
 * Split-screen lobby built on WELVERENLobby. Each frame it tracks whether joining or leaving is
 * allowed and shows the join prompt. On each refresh it lays out one row per local party member,
 * placing it in the baby or daddy column by team. Exiting either cancels a running countdown or
 * asks for confirmation before leaving local play.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WELVEREN
{
    public class Local_Lobby : WELVERENLobby
    {
        [SerializeField] Color babyColor;
        [SerializeField] Color daddyColor;
        [SerializeField] RectTransform babbies;
        [SerializeField] RectTransform daddies;

        public WELVERENButton.PartyMemberEvent exitEvent;

        [SerializeField] PartyMemberJoiningDisplay joinDisplay;

        /// <summary>
        /// Static so other code can read it without a lobby reference. It is true whenever no
        /// countdown is counting, and is set to false once the lobby is disabled.
        /// </summary>
        static bool validJoinLeaveTime;
        public static bool ValidJoinLeaveTime => validJoinLeaveTime;

        protected override void Update()
        {
            base.Update();

            // The join prompt needs both a free party slot and PartyManager's own join window.
            joinDisplay.gameObject.SetActive(!PartyManager.PartyIsFull && PartyManager.instance.ValidJoinLeaveTime);

            // Read after base.Update, so a countdown that completed this frame already counts as a
            // valid time.
            validJoinLeaveTime = !(p_Countdown == Countdown.Counting);
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // Team switching is forced on for local play, whatever Awake left it as.
            allowTeamSwitching = true;
		}

        public override void OnDisable()
        {
            base.OnDisable();

            validJoinLeaveTime = false;
        }

        public void ExitMenu(PartyMember exitor)
        {
            // The exit button doubles as a cancel button: while a countdown runs, the first press
            // stops it, and only a later press reaches the prompt.
            if (CountdownState == Countdown.Counting)
            {
                CancelCountdown();
                return;
            }

            Prompt.DisplayPrompt("Exit", "Are you sure you want to exit splitscreen?", "Yes Daddy", "No Daddy", QuitLobby);
        }

        /// <summary>
        /// Fires the exit event with no member, ends the local session through NetworkManager, and
        /// then connects again.
        /// </summary>
        void QuitLobby()
        {
            exitEvent?.Invoke(null);

			NetworkManager.instance.QuitLocalGame();

			NetworkManager.ConnectToWELVEREN();
        }

        protected override void BeginGame()
        {
            base.BeginGame();

            MapSettings.StartGameWithMapSettings();
        }

        protected override void UpdateLobby()
        {
            base.UpdateLobby();

            players_in_lobby.text = PartyManager.PartySize.ToString() + "/4";

            // i counts the slots used; with three party members, slots 0 to 2 are filled and
            // PoolUnusedSlots(3) hides any extra rows.
            int i = 0;

            for(int j = 0; j < PartyManager.instance.PartyMembers.Count; j++)
            {
                LobbyPlayer slot = GetPlayerSlot(i);
                i++;

                slot.SetPartyMember(PartyManager.instance.PartyMembers[j]);

                // Team 0 goes to the baby column with baby color and perks; any other team goes to
                // the daddy column.
                if (NetworkPlayers.GetPlayersTeam(PhotonNetwork.LocalPlayer, j) == 0)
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

            PoolUnusedSlots(i);
        }
    }
}
