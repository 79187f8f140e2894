/*
 * A rubber duck whose drop button is relabelled Squeak. Pressing it sends a Quack RPC to all
 * clients. Each client, at most once per 0.2 s, scores one party point for the holder and plays
 * the quack sound.
 */
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class RubberDucky : Edible
    {
        private float canPlayNextTime = 0f;
        private float quackCooldown = 0.2f;

        private string quack = "Quack";

        private int quackPoints = 1;
        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(new string[] { "Eat", "Throw", "Squeak" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

        public override void DropButtonDown()
        {
            phoView.RPC("Quack", RpcTarget.All);
        }

        [PunRPC]
        public void Quack()
        {
            // The cooldown is tracked per client, so each client filters rapid repeats on its own.
            if (Time.time < canPlayNextTime)
                return;

            GameMode.ScorePointPartyPoints(myCharacter, quackPoints, quack);

            canPlayNextTime = Time.time + quackCooldown;
            PlaySound("Rubber_Duck_Quack");
        }
    }
}
