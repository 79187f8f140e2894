/*
 * Edible that holds a set of Shard items and is eaten one shard at a time. While the container is
 * used, a timer switches between a cooldown and an eating phase; each time the hand is stretched
 * during eating, the next shard's Ate runs for the holder. When no shards remain, the base eat
 * logic takes over for the container itself. Tipping the container while it is moved can instead
 * release the shards into the room.
 */
using Homebrew;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class EdibleContainer:Edible
    {
        
        [FoldoutAttribute("ContainerProperties", false)]
        public Shard[] myShards;
        /// <summary>
        /// Index of the next shard to eat; reaching myShards.Length switches to eating the
        /// container itself.
        /// </summary>
        public int curEaten = 0;
        [SerializeField] private float timer = 0;
        [FoldoutAttribute("ContainerProperties", false)]
        public Vector3 tipDirection = -Vector3.up;
        [FoldoutAttribute("ContainerProperties", false)]
        public bool activateShardsOnTip;
        float eatTime = 0.35f;

        private ContainerState containerState = ContainerState.Cooldown;
        enum ContainerState
        {
            Cooldown,
            Eating
        }

        private bool shardsTippedOut = false;

        protected override void Start()
        {
            base.Start();
            StartCoroutine(DisableShardsAfterStart());
        }

        /// <summary>
        /// Shards start disabled, without colliders and kinematic, so they stay inside the
        /// container until they are eaten or tipped out.
        /// </summary>
        IEnumerator DisableShardsAfterStart()
        {

            for (int i = 0; i < myShards.Length; i++)
            {
                myShards[i].enabled = false;
                myShards[i].colliders.Deactivate();
                myShards[i].SetKinematic(true);
            }

            yield return new WaitForFixedUpdate();
        }

        protected override void UpdateBeingUsedState()
        {
			if (curEaten < myShards.Length)
			{
				Debug.Log("EATING");
				timer += Time.deltaTime;
				// Example: with eatTime 0.6, the cooldown lasts just over 0.6 seconds of use
				// before the hand reaches again.
				if (timer > eatTime && containerState == ContainerState.Cooldown)
				{
					containerState = ContainerState.Eating;
					timer = 0;
				}
				else if (containerState == ContainerState.Eating && GetCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched && GetCharacter().CanEat)
				{
					
					EatShard();
					timer = 0;
					containerState = ContainerState.Cooldown;
				}

				// Dropping the hand target during cooldown pulls the arm back between bites.
				if (containerState == ContainerState.Cooldown)
				{
					rightHandTarget = null;
				}
				else
				{
					rightHandTarget = rightHandTarget = GetCharacter().iKController.commonHandTargets.eatTarget;
				}
			}
			else
			{
				Debug.Log("EATING BASE");
				timer += Time.deltaTime;
				// The first pass waits eatTime before reaching; EnterBeingUsedState presets the
				// timer to skip that wait when no shards remain.
				if (timer > eatTime)
				{
                    rightHandTarget = rightHandTarget = GetCharacter().iKController.commonHandTargets.eatTarget;
                    base.UpdateBeingUsedState();
                }
				else
				{
					rightHandTarget = null;
				}
			}
        }

        [PunRPC]
		public override void Ate(int characterId) 

        {
			
			// Unless the shards were tipped out, the powers of the shards from curEaten onward are
			// added to the container's own before the base Ate applies them.
			if (!shardsTippedOut)
			{
				for (int i = curEaten; i < shards.Length; i++)
				{
					sicknessEffectPower += shards[i].sicknessEffectPower;
					healthEffectPower += shards[i].healthEffectPower;
					energyEffectPower += shards[i].energyEffectPower;
				}
			}
			base.Ate(characterId);
        }

        protected override void UpdateBeingMovedState()
        {
            // A dot product above 0.5 means forward is within about 60 degrees of tipDirection.
            if (activateShardsOnTip && Vector3.Dot(transform.forward, tipDirection) > 0.5f)
            {
                for (int i = 0; i < myShards.Length; i++)
                {
                    myShards[i].enabled = true;
                    myShards[i].colliders.Activate();
                    myShards[i].SetRoomAsParent();
                    myShards[i].isDetectable = true;
                }
                meshControl.SetRenderers(GetComponentsInChildren<Renderer>());
                // Emptying the array and clearing the flag makes the tip release happen only once.
                myShards = new Shard[0];
                activateShardsOnTip = false;
                shardsTippedOut = true;
				curEaten = myShards.Length;
            }
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            // With no holder this defers to the base rule; otherwise the used state ends when the
            // action control is released.
            if (myCharacter == null) return base.ExitBeingUsedStateCondition();
            return myCharacter.controls.actionUp;
        }

        protected override void EnterBeingUsedState()
        {
            base.EnterBeingUsedState();
            timer = 0;
            eatTime = GetBiteTime();
            if (curEaten >= myShards.Length)
            {
                Debug.Log("Setting timer ");
                timer = eatTime;
            }
            containerState = ContainerState.Eating;
        }

        /// <summary>
        /// Stops after the last shard; calls the shard's Ate directly on this client rather than
        /// through an RPC.
        /// </summary>
        void EatShard()
        {
			
            if (curEaten >= myShards.Length) return;
            myShards[curEaten].Ate(GetCharacter().phoView.ViewID);
            curEaten++;

        }

    }
}
