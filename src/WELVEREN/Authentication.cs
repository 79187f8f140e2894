/*
 * Keeps the first Authentication instance in a shared static and drives the sign-in screen. Retry
 * hides every failure button and shows a signing-in message. Fail and Skip both report a skipped
 * authentication to PlatformHandler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class Authentication : MonoBehaviour
    {
        /// <summary>
        /// Function called when we're done authenticating
        /// </summary>
        /// <param name="state">Is the user authenticated</param>
        public delegate void OnAuthenticated(bool state);

        /// <summary>
        /// What should we open once authen
        /// </summary>
        public int screen = 1;

        public static Authentication authenticator;

        public OnAuthenticated onAuthenticated;

        public Button[] failedButtons;
        public Text mainText;

        private const float FontSizeMult = 0.05f;

        private void Awake()
        {
            // Only the first instance to wake becomes the shared authenticator; later instances
            // leave the static unchanged.
            if (authenticator == null)
                authenticator = this;
        }

        private void OnEnable()
        {
        }

        private void SuccessXbox(int userId)
        {
        }

        private void Fail()
        {
            // A failure takes the same path as a user-chosen Skip, and is then logged as an error.
            Skip();
            Debug.LogError("AUTHENTICATION SKIPPED.");
        }

        public void Retry()
        {
            for (int i = 0; i < failedButtons.Length; i++)
                failedButtons[i].gameObject.SetActive(false);

            mainText.text = "Signing in...";
        }

        public void Skip()
        {
            PlatformHandler.instance.SetAuthenticated(PlatformHandler.AuthenticationStatus.SkippedAuthentication);
        }
    }
}
