/*
 * Faucet handle that the player toggles between Off and On, passing through Changing while the
 * handle rotates. While the faucet is On and the linked SinkValve is On, the sink fill value moves
 * at 0.25 per second. That value drives the water animator and the first WaterZone's height, and
 * the SinkDrain's pipe decides whether it rises or falls. Only faucetState is sent over Photon,
 * and non-owners apply it while nobody is interacting.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{

public class SinkFaucet : Interactable
{
	public enum FaucetState
	{
		Off,
		On,
		Changing
	}

	[SerializeField]
	[Foldout("Sink Debug Properties", false)]
	private FaucetState faucetState;

	private FaucetState targetState;

	private float speed = 2f;

	[Foldout("Sink Properties", false)]
	public SinkValve sinkValve;

	private string turnOn = "Turn on";

	private string turnOff = "Turn off";

	[Foldout("Sink Properties", false)]
	public SinkDrain sinkDrain;

	[Foldout("Sink Properties", false)]
	public WaterZone[] myZones;

	[Foldout("Sink Properties", false)]
	public Animator waterAnim;

	[Foldout("Sink Properties", false)]
	public GameObject sinkHandle;

	[SerializeField]
	[Foldout("Sink Sounds", false)]
	private string sinkTurnOn = "Kitchen_Sink_TurnOn";

	[SerializeField]
	[Foldout("Sink Sounds", false)]
	private string sinkWaterOn = "Kitchen_Sink_WaterOn";

	[SerializeField]
	[Foldout("Sink Sounds", false)]
	private string sinkTurnOff = "Kitchen_Sink_TurnOff";

	public string drainedSoundEvent = "Kitchen_Sink_Drained";

	[SerializeField]
	[Foldout("Sink Sounds", false)]
	private string sinkWaterOff = "Kitchen_Sink_WaterOff";

	private float timer;

	private Quaternion rotateOff;

	private Quaternion rotateOn;

	private Quaternion targetRot;

	private float[] fillTimes;

	[SerializeField]
	[Foldout("Sink Debug Properties", false)]
	private float sinkFillValue;

	private string sinkFill = "SinkFill";

	[SerializeField]
	private bool filling;

	private bool drained = true;

	private string sinkOn = "SinkOn";

	private string valveOn = "ValveOn";

	[Foldout("Sink Debug", false)]
	[SerializeField]
	private FaucetState networkState;

	protected override void Awake()
	{
		base.Awake();
		fillTimes = new float[myZones.Length];
		rotateOff = sinkHandle.transform.localRotation;
		// The On pose is the Off pose turned -90 degrees about the handle's local X axis.
		rotateOn = rotateOff * Quaternion.Euler(-90f, 0f, 0f);
	}

	public override void Detected(Character c)
	{
		if (faucetState == FaucetState.Off)
		{
			SetUIInfo(turnOn);
		}
		else if (faucetState == FaucetState.On)
		{
			SetUIInfo(turnOff);
		}
		base.Detected(c);
	}

	protected override void SetState(InteractState state)
	{
		base.SetState(state);
		if (state == InteractState.Interacting)
		{
			// The target is the opposite of the current state; from Changing it resolves to On.
			targetState = ((faucetState == FaucetState.On) ? FaucetState.Off : FaucetState.On);
		}
	}

	protected override void UpdateInteracting()
	{
		base.UpdateInteracting();
		// The turn starts only once the left hand is stretched out, and only if the faucet is not
		// already changing or at the target.
		if (GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
		{
			if (targetState == FaucetState.Off)
			{
				if (faucetState != FaucetState.Changing && faucetState != FaucetState.Off)
				{
					PlaySound(sinkTurnOff);
					SetFaucetState(FaucetState.Changing);
				}
			}
			else if (targetState == FaucetState.On && faucetState != FaucetState.Changing && faucetState != FaucetState.On)
			{
				PlaySound(sinkTurnOn);
				SetFaucetState(FaucetState.Changing);
			}
		}
		if (faucetState != FaucetState.Changing)
		{
			return;
		}
		// With speed 2 the lerp parameter reaches 1 after half a second, at which point
		// SetFaucetState snaps the handle to the target and zeroes the timer.
		timer += Time.deltaTime * speed;
		if (targetState == FaucetState.On)
		{
			sinkHandle.transform.localRotation = Quaternion.Lerp(rotateOff, rotateOn, timer);
		}
		else
		{
			sinkHandle.transform.localRotation = Quaternion.Lerp(rotateOn, rotateOff, timer);
		}
		if (timer >= 1f)
		{
			SetFaucetState(targetState);
		}
	}

	protected override void Update()
	{
		base.Update();
		UpdateSinkFill();
	}

	protected override bool ExitInteractingStateCondition()
	{
		return faucetState == targetState;
	}

	public bool IsFilling()
	{
		return filling;
	}

	private void UpdateSinkFill()
	{
		if (faucetState == FaucetState.On && sinkValve.GetValveState() == SinkValve.ValveState.On)
		{
			drained = false;
			if (sinkDrain.sinkPipe != null)
			{
				// With a pipe attached the level rises; without one it falls at the same rate.
				// Either way it takes 4 seconds to go from 0 to 1 or back.
				sinkFillValue += Time.deltaTime * 0.25f;
			}
			else
			{
				sinkFillValue -= Time.deltaTime * 0.25f;
			}
			// The filling flag latches the start, so StartFill and the water-on sound happen once
			// per start; the loops touch only the first zone.
			if (!filling)
			{
				filling = true;
				Debug.Log("PLAying FILL SOUND");
				PlaySound(sinkWaterOn);
				for (int i = 0; i < 1; i++)
				{
					myZones[i].StartFill();
				}
			}
		}
		else
		{
			if (filling)
			{
				for (int j = 0; j < 1; j++)
				{
					myZones[j].StopFill();
				}
				PlaySound(sinkWaterOff);
				filling = false;
			}
			sinkFillValue -= Time.deltaTime * 0.25f;
			// The drained sound plays once, on the first frame the level is at or below 0.2 after
			// water has run.
			if (sinkFillValue <= 0.2f && !drained)
			{
				PlaySound(drainedSoundEvent);
				drained = true;
			}
		}
		// The value is clamped to 0..1 before it reaches the animator parameter and the zone
		// height.
		sinkFillValue = Mathf.Clamp(sinkFillValue, 0f, 1f);
		waterAnim.SetFloat(sinkFill, sinkFillValue);
		myZones[0].SetHeight(sinkFillValue);
	}

	public float GetSinkFillValue()
	{
		return sinkFillValue;
	}

	private void SetFaucetState(FaucetState faucetState)
	{
		// Changing only records the state and resets the timer; rotation, zone timers and the
		// animator are applied on arriving at On or Off.
		this.faucetState = faucetState;
		timer = 0f;
		if (faucetState == FaucetState.On)
		{
			sinkHandle.transform.localRotation = rotateOn;
			SinkMe(turnOn: true, fillTimes);
		}
		else if (faucetState == FaucetState.Off)
		{
			sinkHandle.transform.localRotation = rotateOff;
			SinkMe(turnOn: false, fillTimes);
		}
	}

	public void SetValveAnimation(bool valve)
	{
		waterAnim.SetBool(valveOn, valve);
	}

	public void SinkMe(bool turnOn, float[] fillTimes)
	{
		for (int i = 0; i < fillTimes.Length; i++)
		{
			myZones[i].SetFillTimer(fillTimes[i]);
		}
		// The prompt switches to the action opposite to the new state.
		if (turnOn)
		{
			waterAnim.SetBool(sinkOn, value: true);
			SetUIInfo(turnOff);
			return;
		}
		SetUIInfo(this.turnOn);
		waterAnim.SetBool(sinkOn, value: false);
	}

	protected override void WriteStream(PhotonStream stream)
	{
		base.WriteStream(stream);
		stream.SendNext(faucetState);
	}

	protected override void ReadStream(PhotonStream stream)
	{
		base.ReadStream(stream);
		networkState = (FaucetState)stream.ReceiveNext();
	}

	protected override void UpdateNonOwner()
	{
		base.UpdateNonOwner();
		// The remote state is applied only while this faucet is in no interaction state.
		if (networkState != faucetState && state == InteractState.None)
		{
			SetFaucetState(networkState);
		}
	}
}
}
