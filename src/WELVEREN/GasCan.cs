/*
 * Particle gun with a gas type. A Normal can pours, throws and moves like its base gun. A Diesel
 * can ignores the action button unless it is being dropped, and shows only Throw and Move prompts.
 * Its start position and rotation are stored after the base Start runs.
 */
using UnityEngine;

namespace WELVEREN
{
    public class GasCan : ParticleGun
    {

    	//Type of gas filling can
    	public enum GasType {Normal, Diesel};

    	//Drag and drop gas type
    	[SerializeField]
    	GasType gasType;
    	public Transform pourPoint;

        //Spawn position
        private Vector3 spawnPos;
        private Quaternion spawnRot;

        public GasType _GasType {
            get { return gasType; }
        }


        protected override void Start()
        {
            base.Start();

            spawnPos = transform.position;
            spawnRot = transform.rotation;
        }

        public override void ActionDown()
        {
            // For Diesel, only the BeingDropped state reaches the base action; every other state
            // returns early.
            if(gasType == GasType.Diesel && CurrentItemState != ItemState.BeingDropped)
            {
                return;
            }

            base.ActionDown();
        }

        protected override void InitializeControlMessages()
        {
            //user input buttons for dieselage
            if (gasType == GasType.Normal)
            {
                // The messages and controls pair up by position, so both calls must list them in
                // the same order.
                SetItemControlMessages("Pour", "Throw", "Move");
                SetItemControls(GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop);
            }

            else if(gasType == GasType.Diesel)
            {
                SetItemControlMessages("Throw", "Move");
                SetItemControls(GameControlSprite.Control.Throw, GameControlSprite.Control.Drop);
            }
        }
    }
}
