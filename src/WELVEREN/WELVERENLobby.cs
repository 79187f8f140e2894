/*
 * Shared base for the local and online lobby screens. It keeps a list of player rows reused
 * through a pool, runs the start countdown, and drives the lobby buttons and labels each frame.
 * Countdown state and room lock are static, so every lobby instance sees and changes the same
 * values. Subclasses fill the rows in UpdateLobby, which runs on enable and on each Photon player
 * join, leave or property change. Subclasses also supply the game start in BeginGame, which the
 * countdown calls once it completes.
 */
using System;
using System.Collections.Generic;
using Homebrew;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WELVEREN
{
    public abstract class WELVERENLobby : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// None is idle and Counting is the run of about three seconds. Complete is set just before
        /// BeginGame and blocks new countdowns until CancelCountdown resets the state to None.
        /// </summary>
        public enum Countdown { None, Counting, Complete }

        /// <summary>
        /// Static, so Unity does not serialize it despite the attribute; it persists for the
        /// session and is shared by all lobbies.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Debug", false)] protected static Countdown p_Countdown;
        [SerializeField, Homebrew.Foldout("Debug", false)] protected bool allowTeamSwitching;
        /// <summary>
        /// Also static and shared; reset to false whenever a lobby is disabled.
        /// </summary>
        protected static bool p_locked = false;

        [SerializeField] WELVERENMenu menu;
        /// <summary>
        /// Template row: it is hidden on enable, and new rows are cloned from it under its parent.
        /// </summary>
        [SerializeField] LobbyPlayer lobbyPlayer_prefab;

        [SerializeField, Homebrew.Foldout("Setup", false)] TextMeshProUGUI customGameName_text;
        [SerializeField, Homebrew.Foldout("Setup", false)] TextMeshProUGUI teamSwitchDisabled_print;
        [SerializeField, Homebrew.Foldout("Setup", false)] TextMeshProUGUI lockedRoom_print;

        [Homebrew.Foldout("Colors", false), SerializeField] Color open_color;
        [SerializeField, Homebrew.Foldout("Colors", false)] Color locked_color;

        [SerializeField, Homebrew.Foldout("Headers", false)] protected TextMeshProUGUI gamemode_name;
        [SerializeField, Homebrew.Foldout("Headers", false)] protected TextMeshProUGUI players_in_lobby;

        [Homebrew.Foldout("Countdown", false), SerializeField] GameObject countdown;
        [Homebrew.Foldout("Countdown", false), SerializeField] string countdown_tick_state = "Tick";
        [Homebrew.Foldout("Countdown", false), SerializeField] Animator anim;
        [Homebrew.Foldout("Countdown", false), SerializeField] TextMeshProUGUI countdown_text;
        /// <summary>
        /// Ticks until the game starts; the label shows countdown_ticks minus the ticks done, so 3,
        /// 2, 1, then 0 on the final tick.
        /// </summary>
        int countdown_ticks = 4;
        string countdown_string = String.Empty;

        [SerializeField, Homebrew.Foldout("Buttons", false)] WELVERENButton startGame_button;
        [SerializeField, Homebrew.Foldout("Buttons", false)] WELVERENButton exitGame_button;
        [SerializeField, Homebrew.Foldout("Buttons", false)] WELVERENButton switchTeams_button;
        [SerializeField, Homebrew.Foldout("Buttons", false)] WELVERENButton allowTeamSwitching_button;
        [SerializeField, Homebrew.Foldout("Buttons", false)] WELVERENButton lockRoom_button;

        /// <summary>
        /// Active rows in display order; index i holds the row for the i-th member laid out.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Debug", false)] List<LobbyPlayer> slots = new List<LobbyPlayer>();
        /// <summary>
        /// Hidden rows kept for reuse, so refreshes do not instantiate and destroy objects each
        /// time.
        /// </summary>
        [SerializeField, Homebrew.Foldout("Debug", false)] Stack<LobbyPlayer> pooledSlots = new Stack<LobbyPlayer>();

        float countdown_timer;
        int tick_count;

        public static Countdown CountdownState => p_Countdown;
        public static bool Locked => p_locked;

        public WELVERENMenu Menu => menu;

        /// <summary>
        /// Editor callback that fills the menu reference from the same GameObject when the
        /// component is added or reset.
        /// </summary>
        void Reset()
        {
            menu = GetComponent<WELVERENMenu>();
        }

        /// <summary>
        /// Starting from false and toggling turns switching on for the master. On other clients the
        /// toggle returns early, so it stays off unless a subclass sets it.
        /// </summary>
        void Awake()
        {
            allowTeamSwitching = false;
            ToggleAllowTeamSwitching();
        }

        /// <summary>
        /// Callers must ask for ids 0, 1, 2 and so on in order, because an id past the end is
        /// appended at slots.Count, not at id. A new row is popped from the pool first and
        /// instantiated only when the pool is empty.
        /// </summary>
        protected LobbyPlayer GetPlayerSlot(int id)
        {
            if(id < slots.Count)
            {
                return slots[id];
            }

            LobbyPlayer slot;

            if(pooledSlots.Count > 0)
            {
                slot = pooledSlots.Pop();
            }
            else
            {
                slot = Instantiate(lobbyPlayer_prefab, lobbyPlayer_prefab.transform.parent);
            }

            slots.Add(slot);

            slot.gameObject.SetActive(true);

            return slot;
        }

        protected void PoolUnusedSlots(int slotsUsed)
        {
            // PoolSlot removes from slots, so the list shrinks as this loop walks it; walking
            // from the end keeps the remaining indices valid.
            for(int i = slots.Count - 1; i >= slotsUsed; i--)
            {
                PoolSlot(slots[i]);
            }
        }

        /// <summary>
        /// The row is removed by reference and hidden, so a pooled row stays off screen until
        /// GetPlayerSlot activates it again.
        /// </summary>
        void PoolSlot(LobbyPlayer slot)
        {
            slots.Remove(slot);

            slot.gameObject.SetActive(false);

            pooledSlots.Push(slot);
        }

        /// <summary>
        /// Each time the lobby opens, any countdown left from a previous visit is cleared and the
        /// rows are rebuilt.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            UpdateLockedText();
            CancelCountdown();

            // Hides the template so only the clones appear as rows.
            lobbyPlayer_prefab.gameObject.SetActive(false);

            UpdateLobby();
        }

        protected virtual void UpdateLobby()
        {
            customGameName_text.text = WELVERENRoomProperties.CustomRoomName;

            gamemode_name.text = GamemodeSettings.instance.ActiveSettings.GamemodeName;
        }

        /// <summary>
        /// Any change in the room can change names, parties or teams, so all three callbacks
        /// rebuild the whole list.
        /// </summary>
        public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
        {
            base.OnPlayerEnteredRoom(newPlayer);

            UpdateLobby();
        }

        public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
        {
            base.OnPlayerLeftRoom(otherPlayer);

            UpdateLobby();
        }

        public override void OnPlayerPropertiesUpdate(Photon.Realtime.Player targetPlayer, Hashtable changedProps)
        {
            base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);

            UpdateLobby();
        }

        /// <summary>
        /// Ignored unless the state is None, so repeated presses or a Complete state do not restart
        /// it. The first tick runs at once: Countdown3 plays and the label reads 3.
        /// </summary>
        public virtual void BeginCountdown()
        {
            if (CountdownState != Countdown.None)
            {
                return;
            }

            p_Countdown = Countdown.Counting;
            countdown_timer = 0f;
            tick_count = 0;

            TickCountdown();

            exitGame_button.SetText("Cancel Countdown");
        }

        protected void CancelCountdown()
        {
            exitGame_button.SetText("Exit To Play Menu");

            p_Countdown = Countdown.None;
        }

        /// <summary>
        /// Trace with countdown_ticks at 4: ticks 0, 1 and 2 play Countdown3, Countdown2 and
        /// Countdown1 and show 3, 2 and 1. Tick 3 shows 0, plays Countdown_Begin, sets Complete and
        /// calls BeginGame.
        /// </summary>
        void TickCountdown()
        {
            if (tick_count == 0)
            {
                SoundManager.PlaySound("Countdown3", null);
            }
            else if (tick_count == 1)
            {
                SoundManager.PlaySound("Countdown2", null);
            }
            else if (tick_count == 2)
            {
                SoundManager.PlaySound("Countdown1", null);
            }

            // Resetting instead of subtracting drops any time past one second, so each tick waits
            // a full second from the frame of the previous one.
            countdown_timer = 0f;
            tick_count++;

            countdown_string = (countdown_ticks - tick_count).ToString();
            countdown_text.text = countdown_string;

            anim.Play(countdown_tick_state);

            if(tick_count >= countdown_ticks)
            {
                SoundManager.PlaySound("Countdown_Begin", null);

                p_Countdown = Countdown.Complete;

                BeginGame();
            }
        }

        protected virtual void BeginGame()
        {
        }

        /// <summary>
        /// Two-team cycle for a row's member: 0 becomes 1 and 1 becomes 0. Unlike the PartyMember
        /// overload, it does not check the countdown state.
        /// </summary>
        public void SwitchTeam(LobbyPlayer toSwitch)
        {
            int target = NetworkPlayers.GetPlayersTeam(toSwitch.PhotonPlayer, toSwitch.LocalId);

            target++;

            // Any team above 1 also wraps to 0.
            if (target > 1)
            {
                target = 0;
            }

            if (target == 1)
            {
                SoundManager.PlaySound("Select_Daddy", null);
            }
            else
            {
                SoundManager.PlaySound("Select_Baby", null);
            }

            NetworkPlayers.SetRemotePlayerTeam(toSwitch.PhotonPlayer, toSwitch.LocalId, target);
        }

        public override void OnDisable()
        {
            base.OnDisable();

            p_locked = false;
        }

        protected virtual void Update()
        {
            // Shown for both Counting and Complete, so the final 0 stays visible after the
            // countdown ends.
            countdown.gameObject.SetActive(CountdownState != Countdown.None);

            if (CountdownState == Countdown.Counting)
            { 
                countdown_timer += Time.deltaTime;

                // Checked once per frame, so at most one tick happens per frame.
                if (countdown_timer >= 1f)
                {
                    TickCountdown();
                }
            }

            // Each button's visibility is recomputed every frame from master status, offline mode,
            // countdown state and the flags, so the buttons follow master handover and synced
            // values without events.
            allowTeamSwitching_button.gameObject.SetActive(PhotonNetwork.IsMasterClient && !PhotonNetwork.OfflineMode);
			switchTeams_button.gameObject.SetActive(p_Countdown == Countdown.None && allowTeamSwitching);
            startGame_button.gameObject.SetActive(PhotonNetwork.IsMasterClient);
            // Non-master clients lose the exit button while a countdown runs; the master keeps it,
            // and it then acts as the cancel button.
            exitGame_button.gameObject.SetActive(p_Countdown == Countdown.None || PhotonNetwork.IsMasterClient);
            lockRoom_button.gameObject.SetActive(!PhotonNetwork.OfflineMode && PhotonNetwork.IsMasterClient);

            teamSwitchDisabled_print.gameObject.SetActive(!allowTeamSwitching);
            lockedRoom_print.gameObject.SetActive(!PhotonNetwork.OfflineMode && p_locked);
        }

        /// <summary>
        /// Master only; the button label names the action the next press will take.
        /// </summary>
        public void ToggleAllowTeamSwitching()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            allowTeamSwitching = !allowTeamSwitching;

            allowTeamSwitching_button.SetText(allowTeamSwitching ? "Deny Team Swap" : "Allow Team Swap");
        }

        /// <summary>
        /// Master only; other clients take the value from the online lobby's stream.
        /// </summary>
        public void ToggleRoomLock()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            p_locked = !p_locked;

            UpdateLockedText();
        }

        void UpdateLockedText()
        {
            lockRoom_button.SetColor(p_locked ? locked_color : open_color);
            lockRoom_button.SetText(p_locked ? "Locked" : "Open");
        }

        /// <summary>
        /// Cycles a local member through every team of the active gamemode, and is blocked while a
        /// countdown is counting or complete. With three teams, team 2 goes to 3, which wraps to 0.
        /// </summary>
        public void SwitchTeam(PartyMember switching)
        {
            if (CountdownState != Countdown.None)
            {
                return;
            }

            int teamCount = GamemodeSettings.instance.ActiveSettings.teams.Count;

            int target = NetworkPlayers.GetPlayersTeam(switching);

            target++;

            if (target >= teamCount)
            {
                target = 0;
            }

            // Only team 1 plays the daddy sound; every other target, including teams above 1,
            // plays the baby one.
            if (target == 1)
            {
                SoundManager.PlaySound("Select_Daddy", null);
            }
            else
            {
                SoundManager.PlaySound("Select_Baby", null);
            }

            NetworkPlayers.SetLocalPlayerTeam(switching.GameId, target);
        }
    }
}
