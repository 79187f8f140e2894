/*
 * Propane tank item whose use action works its valve and swaps the on/off prompt to match the
 * valve's new turning state. ExplosionSmoke spawns an explosion scaled to explosionRadius only
 * while the valve is fully on, then disables the tank. Picking the tank up removes the FixedJoint
 * that PropaneTrigger added and frees that trigger for another tank.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Propane : Item
    {
        [Homebrew.Foldout("Propane Properties", false)]
        public Valve valve;

        [Homebrew.Foldout("Propane Properties", false)]
        public PropaneTrigger propaneTrigger;

        [Homebrew.Foldout("Propane Properties", false)]
        public string propaneExplosion = "Propane_Explosion";

        [Homebrew.Foldout("Propane Properties", false)]
        public string explosionSmoke = "ExplosionSmoke";

        [Homebrew.Foldout("Electronic Properties", false)]
        public Explosion toSpawn;

        [Homebrew.Foldout("Electronic Properties", false)]
        public float explosionRadius = 3;
        public MeshRenderer mesh;
        string removePropaneEvent = "";

        protected override void Start()
        {
            base.Start();
            SetItemControlMessages(new string[] { "Turn On", "Throw", "Move" });
        }

        public void ExplosionSmoke()
        {
            if (valve._ValveState == Valve.ValveState.On)
            {
                Explosion explosion = Instantiate(toSpawn, this.transform.position, this.transform.rotation);
                // Uniform scale equals the radius; e.g. the default 3 gives a scale of (3, 3, 3).
                explosion.transform.localScale = new Vector3(explosionRadius, explosionRadius, explosionRadius);
                PlaySound(explosionSmoke);
                Disable();
            }
        }

        protected override void EnterBeingUsedState()
        {
            valve.Interact(myCharacter);
            
            // The prompt follows the state the valve entered after Interact: TurningOn offers Turn
            // Off and TurningOff offers Turn On; any other state leaves the prompt unchanged.
            if (valve._ValveState == Valve.ValveState.TurningOn)
            {
                SetItemControlMessages(new string[] { "Turn Off", "Throw", "Move" });
                SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
            }

            if (valve._ValveState == Valve.ValveState.TurningOff)
            {
                SetItemControlMessages(new string[] { "Turn On", "Throw", "Move" });
                SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
            }
        }

        protected override void EnterHeldState()
        {
            // Destroying the joint first lets the tank move with the hand instead of staying
            // locked to the grill.
            Destroy(GetComponent<FixedJoint>());
            if (propaneTrigger)
            {
                Debug.Log("Ayy");
                PlaySound(removePropaneEvent);
				// Clearing PropaneSet and re-enabling the detection box returns the trigger to its
				// Place prompt.
				propaneTrigger.PropaneSet = false;
                propaneTrigger.detectionBox.enabled = true;
            }
            base.EnterHeldState();
        }
    }

}
