/*
 * Title-screen menu that waits for any key, then plays a sound and the "Connect" animation and
 * enables the ConnectingScreen, which runs the connection itself. Start makes sure at least one
 * party member exists, since code such as WELVERENButton reads party member 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Homebrew;
using TMPro;

namespace WELVEREN
{
    public class SplashScreen : WELVERENMenu
    {
        /// <summary>
        /// Only moves forward: once Connecting, key presses are ignored.
        /// </summary>
        enum State { WaitingForKeyPress, Connecting };
        [SerializeField]
        [Foldout("Setup")]
        private CanvasGroup connecting;

        [Foldout("Setup")]
        [SerializeField]
        private Animator anim;

        [SerializeField]
        private ConnectingScreen initialConnectingScreen;

        [Header("Debug")]
        [SerializeField]
        private State p_state;
        
        private void Awake()
        {
            p_state = State.WaitingForKeyPress;
        }

        private void Start()
        {
            // Adds member 0 only when the party is empty.
            if (PartyManager.PartySize == 0)
            {
                PartyManager.instance.AddPartyMember(0);
            }
        }

        public override void CloseMenu()
        {
            base.CloseMenu();
        }

        private void PlaySound()
        {
            SoundManager.PlaySound("Splashscreen_Start_Game");
        }

        protected override void HandleInput()
        {
            base.HandleInput();

            if(p_state == State.WaitingForKeyPress)
            {
                // A key pressed while a prompt is open, such as the timeout prompt, does not start
                // a new connection.
                if (Prompt.State == Prompt.Prompting.Prompting) return;
                if (Input.anyKeyDown)
                {
                    Connect();
                }
            }
        }

        private void Connect()
        {
            PlaySound();
            anim.Play("Connect");
            p_state = State.Connecting;
            // Activating the object triggers ConnectingScreen.OnEnable, which starts
            // authentication.
            initialConnectingScreen.gameObject.SetActive(true);
        }
    }
}
