/*
 * A WELVEREN button that only acts when the network manager reports a connected status. Each
 * frame, Update ties the button's interactable flag to that status. A press or click while not
 * connected starts a connection attempt instead of acting. A failed Photon readiness check or
 * party multiplayer check shows a prompt and stops before the base behaviour runs.
 */
using Photon.Pun;
using Rewired;
using UnityEngine;

namespace WELVEREN
{
    public class ConnectionRequiredButton : WELVERENButton
    {
        private void Update()
        {
            bool canInteract = (NetworkManager.instance.Status == NetworkManager.ConnectingStatus.Connected);
            Button.interactable = canInteract;
        }

        [SerializeField] public override void Pressed(PartyMember presser)
        {
            // Try to connect if not connected
            if (NetworkManager.instance.Status != NetworkManager.ConnectingStatus.Connected)
            {
                // Starting a connection uses up this press, so the player has to press again once
                // connected.
                NetworkManager.ConnectToWELVEREN();
                return;
            }

            // NetworkManager's status and Photon's readiness are checked separately, so a
            // Connected status alone does not let the press through.
            if (PhotonNetwork.IsConnectedAndReady == false)
            {
                Prompt.DisplayPrompt("Something went wrong", "Try again later.", "Ok Daddy");
                return;
            }

            if (PartyManager.CanPlayMultiplayer == false)
            {
                Prompt.DisplayPrompt("Unable to play online", "Sorry, at least one party member is prevented from playing online multiplayer.", "Ok Daddy");
                return;
            }

            base.Pressed(presser);
        }

        /// <summary>
        /// Click repeats the press checks except the Photon readiness check.
        /// </summary>
        protected override void Click(PartyMember clicked)
        {
            if (NetworkManager.instance.Status != NetworkManager.ConnectingStatus.Connected)
            {
                NetworkManager.ConnectToWELVEREN();
                return;
            }

            if (PartyManager.CanPlayMultiplayer == false)
            {
                Prompt.DisplayPrompt("Unable to play online", "Sorry, at least one party member is prevented from playing online multiplayer.", "Ok Daddy");
                return;
            }

            base.Click(clicked);
        }
    }
}
