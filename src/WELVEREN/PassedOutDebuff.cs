/*
 * Knocks a character out until a heart-restart minigame on their HUD revives them. Apply clears
 * any tripped debuff, drains 100 energy, briefly ragdolls the body along its move direction and
 * shows the minigame. On the owning human client, a perfect count ends the buff. Removal then
 * hides the minigame and revives the character.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PassedOutDebuff : Buff
    {
        public CriticalConditionDebuff criticalConditionDebuff;
        string reviveSound = "Play_Revived";
        bool inCriticalCondition;
        HeartRestartGame heartRestartGame;

        protected override void ApplyBuff()
        {
            Debug.LogError("PASSED OUT!!!");
            inCriticalCondition = toBuff.buffManager.ContainsBuff(typeof(CriticalConditionDebuff));
            if(toBuff.buffManager.ContainsBuff(typeof(TrippedDebuff)))
            {
                toBuff.buffManager.Remove(typeof(TrippedDebuff));
            }
            toBuff.ChangeEnergy(-100f);
            // The move direction is turned into world space and normalised, so the push is 5
            // whichever way the player steers; a zero move direction gives no push.
            toBuff.ragdoll.PlayWithForce(.1f, toBuff.transform.TransformDirection(toBuff.controls.GetMoveDir()).normalized * 5, true, false);
           
            base.ApplyBuff();
            toBuff.PlayerHUD?.ActivateHeartRestartGame(true);
        }
        protected override void DuringBuff()
        {
            base.DuringBuff();
            // Bots and remote copies never end the buff here; only the owning human's minigame
            // result does.
            if(!toBuff.phoView.IsMine) { return; }
            if(toBuff.IsBot()) { return;}
            if(toBuff.PlayerHUD && toBuff.PlayerHUD.heartRestartGame.PerfectCount())
            {
                SetState(State.Inactive);
            }
        }
        protected override void RemoveBuff()
        {
            Debug.LogError("Reviving?");
            base.RemoveBuff();
            toBuff.PlayerHUD?.ActivateHeartRestartGame(false);
            Revive();
        }
        /// <summary>
        /// Stats are restored only on the owner, while getting up and clearing the passed-out flag
        /// run on every client. Energy gains 25, plus 75 more after a perfect count. The cast
        /// assumes a Daddy, since any other type yields null.
        /// </summary>
        public void Revive()
        {
            if(toBuff.phoView.IsMine)
            {
                    toBuff.PlaySound(reviveSound, false);
                    toBuff.stats.health = 100f;
                    toBuff.stats.sickness = Mathf.Clamp(toBuff.stats.sickness, 0f, 25f);
                    toBuff.ChangeEnergy(25);
                    toBuff.stats.oxygen = 100;
                    if(toBuff.PlayerHUD && toBuff.PlayerHUD.heartRestartGame.PerfectCount())
                    {
                        toBuff.ChangeEnergy(75f);
                    }
            }
            toBuff.ragdoll.GetUpState();
            (toBuff as Daddy).SetPassedOut(false);
        }
    }
}
