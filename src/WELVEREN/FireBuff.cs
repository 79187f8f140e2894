/*
 * Sets the character on fire. ApplyBuff starts the fire effect and its collider, adds 1 to speed,
 * sets stats.tickMultiplier to 2 and plays sound and animation. For a Baby it scores Point Party
 * points, and it unlocks an achievement for the owner's Baby. While active, it forces running,
 * marks the stats as on fire and spawns a pooled fire at the feet every 2 seconds, scoring tick
 * points for a Baby; drowning ends it. RemoveBuff reverses each of these changes.
 */
using UnityEngine;
using Photon.Pun;


namespace WELVEREN
{
    public class FireBuff : Buff
    {
        [Homebrew.Foldout("Point Party", false)]
        [SerializeField]
        int caught_fire_points = 1;
        [Homebrew.Foldout("Point Party", false)]
        [SerializeField]
        string caught_fire_message = "";

        [SerializeField, Homebrew.Foldout("Point Party", false)]
        int fire_tick_points = 1;
        [SerializeField, Homebrew.Foldout("Point Party", false)]
        string fire_tick_message = "";
        private const string BabyOnFireAchievementIdentifier = "Baby's On Fire";

        string burnSoundPlay = "BurningStart";
        string burnSoundStop = "BurningStop";
        private float nextFireSpawnTime;
        private float fireSpawnPerSecond = 0.5f;
        protected override void ApplyBuff()
        {
            if (toBuff.characterType == CharacterType.Baby)
            {
                GameMode.ScorePointPartyPoints(toBuff, caught_fire_points, caught_fire_message);
            }
            toBuff.effector.fireEffect.Play(false);
            toBuff.effector.fireCollider.enabled = true;
            toBuff.animController.SetTrigger("Burning");
            toBuff.PlaySound(burnSoundPlay);
            toBuff.movement.AddToSpeed(1f);
            toBuff.stats.tickMultiplier = 2;
            if(toBuff.phoView.IsMine && toBuff.characterType == CharacterType.Baby && toBuff)
            {
                Debug.Log("Ayy");
                WELVERENAchievementManager.UnlockAchievement(toBuff.LinkedPartyMember, BabyOnFireAchievementIdentifier);
            }
            // The spawn interval is 1 / fireSpawnPerSecond: at 0.5 per second, the first spawn
            // comes 2 seconds after ignition.
            nextFireSpawnTime = Time.time + 1f / fireSpawnPerSecond;
            base.ApplyBuff();
        }

        protected override void DuringBuff()
        {
            base.DuringBuff();

            // While dead, the effect is stopped and the frame returns early, so no spawns or
            // points occur, but the buff keeps running until its time ends.
            if (toBuff.dead)
            {
                toBuff.effector.fireEffect.Stop();
                return;
            }

            // Ends the buff through SetState, which runs RemoveBuff and undoes the speed and tick
            // changes.
            if (toBuff.stats.IsDrowning())
            {
                SetState(State.Inactive);
                return;
            }
            toBuff.stats.SetOnFire(true);
            toBuff.controls.runButton = true;

            if(Time.time > nextFireSpawnTime)
            {
                nextFireSpawnTime = Time.time + 1f / fireSpawnPerSecond;
                SpawnFire();
                if (toBuff.characterType == CharacterType.Baby)
                {
                    GameMode.ScorePointPartyPoints(toBuff, fire_tick_points, fire_tick_message);
                }
            }

            
            if(toBuff.dead)
            {
                toBuff.skinControl.SetCustomColor(Color.black);
            }
        }

        protected override void RemoveBuff()
        {
            // Sets the value back to 1 rather than undoing the factor 2 from ApplyBuff.
            toBuff.stats.tickMultiplier = 1;
            Debug.Log("REMOVING BUFF");
            toBuff.effector.fireEffect.Stop();
            toBuff.effector.fireCollider.enabled = false;
            toBuff.animController.SetTrigger("ClearExpression");
            toBuff.stats.SetOnFire(false);
            toBuff.PlaySound(burnSoundStop);
            // Reverses the +1 from ApplyBuff. The two calls must stay paired, or speed drifts with
            // each burn.
            toBuff.movement.AddToSpeed(-1f);
            base.RemoveBuff();
        }

        private void SpawnFire()
        {
            // Spawn pooled fire spot at feet.
            FirePool.instance.CreatePooledFire(toBuff, toBuff.transform.position, new Quaternion(), new Vector3());
        }

    }
}
