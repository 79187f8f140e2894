namespace WELVEREN
{
    using UnityEngine;
    using UnityEngine.AI;

    public class AIBaby : AICharacter
    {
        /// <summary>
        /// Sets the baby's own idle and item logic. Base Awake is not called.
        /// </summary>
        protected override void Awake()
        {
            this.idleEvents = new BabyIdleLogic(this);
            this.itemEvents = new BabyHasItemStateLogic(this);
        }

        /// <summary>
        /// Returns null in every case. When the character is in a room, it also resets recentEnemy
        /// to null.
        /// </summary>
        public override Character NewTargetEnemy()
        {
            if (this.myCharacter.GetCurrentRoom() == null)
            {
                return null;
            }
            Character newEnemy = null;
            this.recentEnemy = newEnemy;
            return newEnemy;
        }
    }
}
