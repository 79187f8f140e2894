/*
 * Builds a StateSystem that starts in NewState, bound to this component, with Photon sync off.
 */
using UnityEngine;
using NewStates;

public class NewScriptWithAStateSystem : MonoBehaviour
{
    void Start()
    {
        StateSystem system = new StateSystem(typeof(NewState), this, false);
    }

}
