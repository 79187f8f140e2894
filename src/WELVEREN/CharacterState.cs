/*
 * Holds one interaction state per character, starting at NONE. Callers set and read it directly,
 * with no transition checks.
 */
using System;

namespace WELVEREN
{
    [Serializable]
    public class CharacterState : CharacterSubClass
    {
        public enum State
        {
            NONE,
            interacting,
        }

        State currentState = State.NONE;

        public void SetState(State state)
        {
            currentState = state;
        }

        public State GetState()
        {
            return currentState;
        }
    }
}
