/*
 * Idle logic for a baby bot, with all behaviour inherited from IdleStateLogic.
 */
using UnityEngine;

namespace WELVEREN{
    public class BabyIdleLogic : IdleStateLogic
    {
        public BabyIdleLogic(AICharacter myCharacter) : base(myCharacter)
        {
        }
    }
}
