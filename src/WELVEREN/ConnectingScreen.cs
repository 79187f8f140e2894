/*
 * Drives a small state machine for a connecting overlay: enabling the object starts authentication
 * through NetworkManager, and each frame Update polls NetworkManager's status to move from
 * Authenticating to Connecting. From Connecting it either closes the menu or waits in
 * JoiningFriendsGame while an invite is pending. The status text is swapped at each transition,
 * and the Connecting phase is bounded by a timer that closes the menu and shows a timeout prompt.
 * State None stops all per-frame checks, so each exit path resets DisplayState.
 */
using UnityEngine;
using TMPro;

namespace WELVEREN
{
    public class ConnectingScreen : MonoBehaviour
    {
        public enum Displaying { None, Connecting, Authenticating, JoiningFriendsGame}

        [SerializeField]
        private string connecting_message = "Connecting to Who's Your Daddy?!...";
        [SerializeField]
        private string authenticating_message = "Authenticating players...";

        private float connection_timeout = 5;

        private Displaying p_state = Displaying.None;
        public Displaying DisplayState { get { return p_state; } set { p_state = value; } }

        [SerializeField]
        private WELVERENMenu menu;

        [SerializeField]
        private TextMeshProUGUI status_text;

        private float timer = 0;

        /// <summary>
        /// Resetting the timer and state before Authenticate means re-enabling the screen starts a
        /// fresh attempt rather than resuming an earlier phase.
        /// </summary>
        private void OnEnable()
        {
            timer = 0;
            p_state = Displaying.None;
            Authenticate();
        }

        private void OnDisable()
        {
            p_state = Displaying.None;
        }

        /// <summary>
        /// Starts the network connection and enters the Authenticating phase; Update watches for
        /// NetworkManager to leave its Authenticating status before moving on.
        /// </summary>
        private void Authenticate()
        {
            p_state = Displaying.Authenticating;
            NetworkManager.ConnectToWELVEREN();
         
            status_text.text = authenticating_message;
        }


        /// <summary>
        /// Restarting the timer here gives the Connecting phase its own full timeout window,
        /// however long authentication took.
        /// </summary>
        private void Connect()
        {
            timer = 0;
            p_state = Displaying.Connecting;
           
            status_text.text = connecting_message;
        }

        /// <summary>
        /// At most one branch runs per frame, and with state None nothing is polled.
        /// </summary>
        private void Update()
        {
            if(DisplayState == Displaying.Authenticating)
            {
                // Any status other than Authenticating, including a failed one, moves on to
                // Connecting; the Connecting branch then decides what that status means.
                if(NetworkManager.instance.Status != NetworkManager.ConnectingStatus.Authenticating)
                {
                    Connect();
                }
            }
            else if(DisplayState == Displaying.Connecting)
            {
                HandleTimeout();
                // Success needs all three at once: Connected status, no pending invite, and Photon
                // connected and ready. If the status is Connected with no invite but Photon is not
                // ready yet, neither flag holds and the last branch below runs.
                bool success = NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected && NetworkManager.instance.JoiningInviteState == NetworkManager.InviteState.None && Photon.Pun.PhotonNetwork.IsConnectedAndReady;
                bool joiningInvite = NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected && NetworkManager.instance.JoiningInviteState != NetworkManager.InviteState.None;
                if (success)
                {
                    DisplayState = Displaying.None;
                    menu.CloseMenu();
                }
                else if (joiningInvite)
                {
                    DisplayState = Displaying.JoiningFriendsGame;
                    status_text.text = "Joining friend's game...";
                }
                else if(NetworkManager.instance.Status != NetworkManager.ConnectingStatus.Connecting)
                {
                    menu.CloseMenu();
                }
               
                

            }else if(DisplayState == Displaying.JoiningFriendsGame)
            {
                // The timeout does not run in this phase; the screen stays open until the invite
                // state returns to None.
                if (NetworkManager.instance.JoiningInviteState == NetworkManager.InviteState.None)
                {
                    DisplayState = Displaying.None;
                    menu.CloseMenu();
                }
                
            }
        }

        /// <summary>
        /// Adds frame time on each Connecting frame; with connection_timeout at 5, a game running
        /// at 60 fps reaches the timeout after about 300 frames.
        /// </summary>
        private void HandleTimeout()
        {
            timer += Time.deltaTime;
            if(timer >= connection_timeout)
            {
                menu.CloseMenu();
                DisplayState = Displaying.None;
                Prompt.DisplayPrompt("Timeout", "Connection timed out. Please try again later.", "Ok Daddy", string.Empty);
            }
          


        }

        private void FailedAuthentication()
        {
            Debug.LogError("Failed authentication");
            menu.CloseMenu();
            DisplayState = Displaying.None;
            PartyManager.instance.OnFailedAuthentication();
       
        }
    }
}
