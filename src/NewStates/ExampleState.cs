/*
 * Template for new states: NewStateType casts the MonoBehaviour passed to Init into its owning
 * script, and NewState fills in empty Activate and Update hooks.
 */
using UnityEngine;

namespace NewStates
{
    public class NewStateType : StateSystem.State
    {
        protected NewScriptWithAStateSystem newScriptWithAStateSystem;

        public override void Init(StateSystem stateSystem, MonoBehaviour optionalMono = null)
        {
            base.Init(stateSystem, optionalMono);

            // A direct cast throws if another MonoBehaviour type is passed.
            newScriptWithAStateSystem = (NewScriptWithAStateSystem)optionalMono;
        }
    }

    public class NewState : NewStateType
    {
        public override void Activate()
        {
            
        }

        public override void Update()
        {
            
        }
    }
}
