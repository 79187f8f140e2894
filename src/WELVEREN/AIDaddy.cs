/*
 * Daddy bot: Awake installs the daddy idle and has-item logic, and NewTargetEnemy picks any living
 * character of a different type.
 */
namespace WELVEREN
{
    using UnityEngine;
    using UnityEngine.AI;

    public class AIDaddy : AICharacter
    {
        protected override void Awake()
        {
            this.idleEvents = new DaddyIdleLogic(this);
            this.itemEvents = new DaddyHasItemStateLogic(this);
        }

        /// <summary>
        /// Picks a random living baby, or null when there is none.
        /// </summary>
        public override Character NewTargetEnemy()
        {
            // Unlike the baby bot, this has no room check. It scans every Character on each call
            // and does not update recentEnemy, so GetLastEnemy keeps whatever value it already
            // held.
            Character[] enemies = System.Array.FindAll(FindObjectsOfType<Character>(), c => !c.dead && c.characterType != this.myCharacter.characterType);
            return enemies.Length > 0 ? enemies[Random.Range(0, enemies.Length)] : null;
        }
    }
}
