/*
 * Valve handle controlling oil flow shown by a WaterLineRenderer. Entering an interaction starts a
 * turn toward the opposite position. UpdateInteracting rotates the handle over one second, and the
 * interaction ends once the state settles at On or Off. Flow runs while the cork Shard is gone and
 * the handle is On or turning; otherwise the line thins each frame. The state is synchronized
 * through the Photon stream and reapplied through SetHandleState.
 */
using UnityEngine;
using Photon;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
	public class OilHandle : Interactable
	{
		public enum HandleState { Off, On, TurningOff, TurningOn }

		string turnOn = "Oil_Tank_Turn_On";
		string turnOff = "Oil_Tank_Turn_On";
		string oilOn = "Oil_Tank_Turn_OilOn";
		string oilOff = "Oil_Tank_Turn_OilOff";
		

		[SerializeField]
		[Foldout("Handle Setup", false)]
		private WaterLineRenderer line;

		[SerializeField]
		[Foldout("Handle Properties", false)]
		private Vector3 offRotation;

		[Foldout("Handle Properties", false)]
		[SerializeField]
		private Vector3 onRotation;

		[Foldout("Debug", false)]
		[SerializeField]
		private HandleState handleState = HandleState.On;

		[Foldout("Setup", false)]
		[SerializeField]
		private Shard myCork = default;

		[Foldout("Setup", false)]
		[SerializeField]
		private OilPuddle puddle;

		[Foldout("Debug", false)]
		[SerializeField]
		private bool locked = false;

		public HandleState State
		{
			get { return handleState; }
		}

		private bool isPlaying = false;

		public bool Locked
		{
			get { return locked; }
		}

		private Quaternion startRotation, targetRotation;

		private float timer;

		#region MONOBEHAVIOR METHODS
		protected override void Start()
		{
			base.Start();
			// Starts with no flow even though the default state is On; flow begins when the cork
			// leaves or a state is set.
			line.SetFillSpeed(0);
			line.AddToLineRendererWidthMultiplier(Time.deltaTime * -0.025f);
		}

		protected override void Update()
		{
			base.Update();

			if (myCork != null)
			{
				// The cork counts as removed once it leaves Undetectable; dropping the reference
				// makes this happen once.
				if(myCork.CurrentItemState != ItemState.Undetectable)
				{
					myCork = null;
					if(myCork == null)
					{
						if (handleState == HandleState.On || 
							handleState == HandleState.TurningOn || 
							handleState == HandleState.TurningOff)
						{
							if(!isPlaying)
							{
								PlaySound(oilOn);
								isPlaying = true;
							}
							
							line.SetFillSpeed(0.2f);
							line.ResetLineRendererWidthMultiplier();
						}
					}
				}
			}

			if (myCork != null || 
				(handleState != HandleState.On && 
				handleState != HandleState.TurningOn && 
				handleState != HandleState.TurningOff ))
			{
				// Each frame without flow shrinks the width multiplier by 0.025 per second.
				line.AddToLineRendererWidthMultiplier(Time.deltaTime * -0.025f);
			}
		}

		public void OnDisable()
		{
			CompleteInteraction();
		}
		#endregion

		protected virtual void SetHandleState(HandleState state)
		{
			// Resetting timer restarts the turn; rotation snaps only for settled On and Off, while
			// Turning states leave it to UpdateInteracting.
			handleState = state;
			timer = 0;
			if (myCork == null)
			{
				// TurningOff still counts as flowing, so oil runs until the handle fully reaches
				// Off.
				if (handleState == HandleState.On || handleState == HandleState.TurningOn || handleState == HandleState.TurningOff)
				{
					line.SetFillSpeed(0.2f);
					line.ResetLineRendererWidthMultiplier();
					if (!isPlaying)
					{
						PlaySound(oilOn);
						isPlaying = true;
					}
				}
				else
				{
					if(isPlaying)
					{
						PlaySound(oilOff);
						isPlaying = false;
					}
					line.SetFillSpeed(0);
				}
			}
			else
			{
				if(isPlaying)
				{
					PlaySound(oilOff);
					isPlaying = false;
				}
				line.SetFillSpeed(0);
			}

			if (state == HandleState.On)
			{
				transform.localRotation = Quaternion.Euler(onRotation);
			}
			else if (state == HandleState.Off)
			{
				transform.localRotation = Quaternion.Euler(offRotation);
			}
		}

		private void TurnOn()
		{
			PlaySound(turnOn);
			// Setting isPlaying here first keeps SetHandleState from playing the oil sound again.
			if (!isPlaying)
			{
				PlaySound(oilOn);
				isPlaying = true;
			}
			startRotation = transform.localRotation;
			targetRotation = Quaternion.Euler(onRotation);
			SetHandleState(HandleState.TurningOn);
		}

		private void TurnOff()
		{
			PlaySound(turnOff);
			if (isPlaying)
			{
				PlaySound(oilOff);
				isPlaying = false;
			}
			startRotation = transform.localRotation;
			targetRotation = Quaternion.Euler(offRotation);
			SetHandleState(HandleState.TurningOff);
		}

		#region INTERACT METHODS
		protected override void EnterInteractingState()
		{
			base.EnterInteractingState();

			// A handle caught mid-turn reverses from its current rotation.
			if (handleState == HandleState.On || handleState == HandleState.TurningOn)
			{
				TurnOff();
			}
			else if (handleState == HandleState.Off || handleState == HandleState.TurningOff)
			{
				TurnOn();
			}
		}

		protected override bool ExitInteractingStateCondition()
		{
			return handleState == HandleState.On || handleState == HandleState.Off;
		}

		protected override void UpdateInteracting()
		{
			base.UpdateInteracting();
			timer += Time.deltaTime;

			// At timer 0.5 the handle is halfway; at 1 it settles, with TurningOff or any other
			// non-TurningOn state ending at Off.
			transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, timer);

			if (timer >= 1)
			{
				if (handleState == HandleState.TurningOn)
				{
					SetHandleState(HandleState.On);
				}
				else
				{
					SetHandleState(HandleState.Off);
				}
			}
		}
		#endregion

		#region NETWORK SYNCRONIZATION
		protected override void WriteStream(PhotonStream stream)
		{
			base.WriteStream(stream);

			stream.SendNext(handleState);
		}

		protected override void ReadStream(PhotonStream stream)
		{
			base.ReadStream(stream);

			// Remote clients get flow, sound and settled rotation through SetHandleState.
			SetHandleState((HandleState) stream.ReceiveNext());
		}
		#endregion
	}
}
