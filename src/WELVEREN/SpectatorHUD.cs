/*
 * Drives a spectator's on-screen overlay, spawned from the prefab at Resources path
 * "HUD/SpectatorHUD" by Create. SetSpectator must be called before it does anything, because it
 * stores the spectator and points the canvas at that spectator's UI camera. Each frame, Update
 * shows or hides the control hints and shows the watched player's name only while a character is
 * being spectated. Pause closes the pause menu if it is open and otherwise opens it for the
 * spectator's party member.
 */
using TMPro;
using UnityEngine;
namespace WELVEREN
{
    public class SpectatorHUD : MonoBehaviour
    {
        [Homebrew.Foldout("Setup", false)]
        [SerializeField]
        Canvas canvas;
        [SerializeField, Homebrew.Foldout("Setup", false)]
        TextMeshProUGUI spectatingName;
        [Homebrew.Foldout("Setup", false), SerializeField]
        TextMeshProUGUI title;
        [SerializeField, Homebrew.Foldout("Setup", false)]
        Pause_Menu pauseMenu;
        Spectator spectator;
        [Homebrew.Foldout("Setup", false), SerializeField]
        GameControlSprite[] controls;
        [SerializeField]
        GameObject controlsParent;
        public static SpectatorHUD Create()
        {
            return Instantiate(Resources.Load<SpectatorHUD>("HUD/SpectatorHUD"));
        }
        public bool IsPaused => pauseMenu.WELVERENMenu.IsOpen;
        /// <summary>
        /// Until this runs, spectator stays null and Update returns at once, so the HUD does
        /// nothing.
        /// </summary>
        public void SetSpectator(Spectator spectator)
        {
            this.spectator = spectator;
            canvas.worldCamera = spectator.UICam;
        }
        public void Pause()
        {
            if (pauseMenu.WELVERENMenu.IsOpen)
            {
                pauseMenu.WELVERENMenu.CloseMenu();
            }
            else
                pauseMenu.OpenForPartyMember(spectator.PartyMember);
        }
        void Update()
        {
            if (spectator == null)
                return;

            // When a MobileControls instance exists, the control prompts are hidden; otherwise
            // they are shown and the spectator is passed to every prompt on each frame.
            if (MobileControls.instance != null)
            {
                controlsParent.gameObject.SetActive(false);
            }
            else
            {
                controlsParent.gameObject.SetActive(true);
                for(int i = 0; i < controls.Length; i++)
                {
                    controls[i].SetSpectator(spectator);
                }
            }

            if (spectator.CurrentState == Spectator.SpectatorState.Spectating && spectator.CharacterSpectating != null)
            {
                title.enabled = spectatingName.enabled = true;
                string playersName = NetworkPlayers.GetPlayersName(spectator.CharacterSpectating.phoView.Owner, spectator.CharacterSpectating.playerId);
                spectatingName.text = playersName;
            }
            else
            {
                title.enabled = spectatingName.enabled = false;
            }
        }
    }
}
