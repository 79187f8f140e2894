/*
 * Shut-off valve for a sink that starts On. Any character except a Baby can turn it Off and On,
 * and its handle rotates over half a second in Update while Changing. Each settled state is pushed
 * to the SinkFaucet's animator, and the faucet reads GetValveState to decide whether water flows.
 * The state is synced over Photon the same way as the faucet's.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{

public class SinkValve : Interactable
{
	public enum ValveState
	{
		Off,
		On,
		Changing
	}

	[SerializeField]
	private ValveState valveState;

	private ValveState targetState;

	private string turnOn = "Turn on";

	private string turnOff = "Turn off";

	private float canScoreNextTime;

	private string sinkTurnOff = "Kitchen_Sink_TurnOff";

	private string sinkTurnOn = "Kitchen_Sink_TurnOn";

	public bool turnedOff;

	private float scoreCooldown = 0.05f;

	public string sinkValveString = "Turned Off Water";

	private int valveSinkPoints = 250;

	[Foldout("Sink Valve Properties", false)]
	public Transform sinkValve;

	[Foldout("Sink Valve Properties", false)]
	public SinkFaucet sinkFaucet;

	private float speed = 2f;

	private Quaternion rotateOff;

	private Quaternion rotateOn;

	private float timer;

	private Quaternion targetRot;

	private ValveState networkState;

	protected override void Awake()
	{
		base.Awake();
		// Forces On at startup whatever was serialized, and takes the current handle pose as the
		// On rotation; Off is that pose turned -90 degrees about local Z.
		valveState = ValveState.On;
		rotateOn = sinkValve.transform.localRotation;
		rotateOff = rotateOn * Quaternion.Euler(0f, 0f, -90f);
	}

	public override void Detected(Character c)
	{
		// Babies get no prompt, and base detection is skipped entirely for them.
		if (c.characterType != CharacterType.Baby)
		{
			if (valveState == ValveState.Off)
			{
				SetUIInfo(turnOn);
			}
			else if (valveState == ValveState.On)
			{
				SetUIInfo(turnOff);
			}
			base.Detected(c);
		}
	}

	public override bool IsDetectableByCharacter(Character detector)
	{
		if (detector.characterType == CharacterType.Baby)
		{
			return false;
		}
		return base.IsDetectableByCharacter(detector);
	}

	protected override void SetState(InteractState state)
	{
		base.SetState(state);
		if (state == InteractState.Interacting)
		{
			targetState = ((valveState == ValveState.On) ? ValveState.Off : ValveState.On);
		}
	}

	protected override void UpdateInteracting()
	{
		base.UpdateInteracting();
		if (GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
		{
			if (targetState == ValveState.Off)
			{
				if (valveState != ValveState.Changing && valveState != ValveState.Off)
				{
					PlaySound(sinkTurnOff);
					// The 250-point award goes to the interacting character only while turnedOff
					// is false, and turnedOff is set right after, so the award is not repeated.
					if (!turnedOff)
					{
						GameMode.ScorePointPartyPoints(Interacting, valveSinkPoints, sinkValveString);
						turnedOff = true;
					}
					SetValveState(ValveState.Changing);
				}
			}
			else if (targetState == ValveState.On && valveState != ValveState.Changing && valveState != ValveState.On)
			{
				PlaySound(sinkTurnOn);
				SetValveState(ValveState.Changing);
			}
		}
	}

	protected override bool ExitInteractingStateCondition()
	{
		return valveState == targetState;
	}

	protected override void Update()
	{
		base.Update();
		// The lerp runs in Update rather than in the interaction step, so it advances whenever the
		// state is Changing.
		if (valveState != ValveState.Changing)
		{
			return;
		}
		timer += Time.deltaTime * speed;
		if (targetState == ValveState.On)
		{
			sinkValve.localRotation = Quaternion.Lerp(rotateOff, rotateOn, timer);
		}
		else
		{
			sinkValve.localRotation = Quaternion.Lerp(rotateOn, rotateOff, timer);
		}
		if (timer >= 1f)
		{
			SetValveState(targetState);
		}
	}

	private void SetValveState(ValveState valveState)
	{
		this.valveState = valveState;
		timer = 0f;
		// Only settled states snap the handle and tell the faucet whether the valve animation is
		// on.
		if (valveState == ValveState.On)
		{
			sinkValve.localRotation = rotateOn;
			sinkFaucet.SetValveAnimation(valve: true);
		}
		else if (valveState == ValveState.Off)
		{
			sinkValve.localRotation = rotateOff;
			sinkFaucet.SetValveAnimation(valve: false);
		}
	}

	public ValveState GetValveState()
	{
		return valveState;
	}

	protected override void WriteStream(PhotonStream stream)
	{
		base.WriteStream(stream);
		stream.SendNext(valveState);
	}

	protected override void ReadStream(PhotonStream stream)
	{
		base.ReadStream(stream);
		networkState = (ValveState)stream.ReceiveNext();
	}

	protected override void UpdateNonOwner()
	{
		base.UpdateNonOwner();
		// The network state is applied only while no interaction is in progress on this client.
		if (state == InteractState.None && networkState != valveState)
		{
			SetValveState(networkState);
		}
	}
}
}
