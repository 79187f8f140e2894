namespace WELVEREN
{
    using UnityEngine;
    using UnityEngine.AI;

    public class AIDaddy : AICharacter
    {
        /// <summary>
        /// Sets the daddy's own idle and item logic. Base Awake is not called.
        /// </summary>
        protected override void Awake()
        {
            this.idleEvents = new DaddyIdleLogic(this);
            this.itemEvents = new DaddyHasItemStateLogic(this);
        }

        /// <summary>
        /// Daddy bots never pick a target enemy.
        /// </summary>
        public override Character NewTargetEnemy()
        {
            return null;
        }
    }
}
