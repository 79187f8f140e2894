/*
 * Base for per-state bot logic. It holds the owning AICharacter, and subclasses override
 * DetermineEvent to start events through it.
 */
using UnityEngine;

namespace WELVEREN
{
    public class StateLogic
    {
        protected AICharacter myCharacter;

        public StateLogic(AICharacter myCharacter)
        {
            this.myCharacter = myCharacter;
        }

        public virtual void DetermineEvent()
        {}
        
    }
}
