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
        /// Outside a room there is no target. In a room, picks a random living daddy in the same
        /// room, or null, and keeps it in recentEnemy.
        /// </summary>
        public override Character NewTargetEnemy()
        {
            if (this.myCharacter.GetCurrentRoom() == null)
            {
                return null;
            }
            Character[] enemies = System.Array.FindAll(FindObjectsOfType<Character>(), c => !c.dead && c.characterType != this.myCharacter.characterType && c.GetCurrentRoom() == this.myCharacter.GetCurrentRoom());
            Character newEnemy = enemies.Length > 0 ? enemies[Random.Range(0, enemies.Length)] : null;
            this.recentEnemy = newEnemy;
            return newEnemy;
        }
    }
}
