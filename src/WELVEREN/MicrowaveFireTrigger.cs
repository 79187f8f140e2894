/*
 * Fire inside a microwave. Extinguishing it resets the parent Microwave and deactivates this
 * object instead of running the base fire behavior.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MicrowaveFireTrigger : Fire
    {
        Microwave myMicrowave;

    	protected override void Start () {
            myMicrowave = GetComponentInParent<Microwave>();
    	}
    	
    	public override void Extinguish(Character player)
        {
            myMicrowave.Reset();
            gameObject.SetActive(false);
        }
    }
}
