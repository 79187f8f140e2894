/*
 * Drives the child WaterLineRenderer from one source: a SinkFaucet, else an OverflowInterface
 * component, else a LeakingInterface component. While the source reports filling, the line gets
 * its fill speed after a short delay; otherwise its width shrinks and fill stops. The attached
 * SinkPipe is synced as a Photon view ID, where -1 means no pipe, and on receivers that value also
 * detaches the pipe.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{

public class SinkDrain : WELVERENObject
{
	/// <summary>
	/// This is the number of seconds of continuous filling before the line gets its fill speed; the
	/// timer resets whenever filling stops.
	/// </summary>
	private float waitToFill = 0.25f;

	[SerializeField]
	[Foldout("Sink Drain Properties", false)]
	private float drainSpeed = 1f;

	[SerializeField]
	[Foldout("Sink Drain Properties", false)]
	private float fillSpeed = 0.2f;

	private float scoreCooldown = 1f;

	[Foldout("Sink Drain Properties", false)]
	public SinkFaucet sinkFaucet;

	[SerializeField]
	[Foldout("Sink Drain Properties", false)]
	private MonoBehaviour leakable;

	[SerializeField]
	[Foldout("Sink Drain Properties", false)]
	private MonoBehaviour overflowable;

	public string onSwitch = "SInk is Flowing";

	private int valvePoints = 10;

	[Foldout("Sink Drain Properties", false)]
	public SinkPipe sinkPipe;

	[Foldout("Sink Drain Properties", false)]
	private WaterLineRenderer WaterLeak;

	private float waitToFillTimer;

	private int pipeId;

	private float canScoreNextTime;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		if ((bool)sinkPipe)
		{
			pipeId = sinkPipe.phoView.ViewID;
		}
		WaterLeak = GetComponentInChildren<WaterLineRenderer>();
		if (WaterLeak == null)
		{
			Debug.LogError("This object requires a water line renderer", base.gameObject);
		}
		if (sinkFaucet == null && overflowable == null && leakable == null)
		{
			Debug.LogError("This object requires a sinkFaucet, overflowable or leakable", base.gameObject);
		}
	}

	private void Update()
	{
		if (SinkIsFilling())
		{
			if (waitToFillTimer > waitToFill)
			{
				WaterLeak.SetFillSpeed(fillSpeed);
			}
			else
			{
				waitToFillTimer += Time.deltaTime;
			}
			WaterLeak.ResetLineRendererWidthMultiplier();
		}
		else
		{
			waitToFillTimer = 0f;
			// Draining narrows the line by 0.025 per second times drainSpeed, so with drainSpeed 1
			// a full second removes 0.025.
			WaterLeak.AddToLineRendererWidthMultiplier(Time.deltaTime * -0.025f * drainSpeed);
			WaterLeak.SetFillSpeed(0f);
		}
		CheckWaterFlowEndReached();
	}

	public void checkIfPoints()
	{
		if (sinkFaucet != null)
		{
			// All three branches share one cooldown, so after any award the later branches return
			// early. The result is at most one award per call and per second.
			if (Time.time < canScoreNextTime)
			{
				return;
			}
			GameMode.ScorePointPartyPoints(sinkFaucet.LastInteracted, valvePoints, onSwitch);
			canScoreNextTime = Time.time + scoreCooldown;
		}
		if (overflowable != null)
		{
			if (Time.time < canScoreNextTime)
			{
				return;
			}
			GameMode.ScorePointPartyPoints(sinkFaucet ? sinkFaucet.LastInteracted : null, valvePoints, onSwitch);
			canScoreNextTime = Time.time + scoreCooldown;
		}
		if (leakable != null)
		{
			if (Time.time < canScoreNextTime)
			{
				return;
			}
			GameMode.ScorePointPartyPoints(sinkFaucet ? sinkFaucet.LastInteracted : null, valvePoints, onSwitch);
			canScoreNextTime = Time.time + scoreCooldown;
		}
	}

	private bool SinkIsFilling()
	{
		if ((bool)sinkFaucet)
		{
			// Filling also requires that no pipe is connected: either sinkPipe is unset, or the
			// pipe ID received over the network is -1.
			return sinkFaucet.IsFilling() && (sinkPipe == null || pipeId == -1);
		}
		// An assigned overflowable takes precedence; if it lacks OverflowInterface the result is
		// false and the leakable is not consulted.
		if ((bool)overflowable)
		{
			if (overflowable is OverflowInterface)
			{
				return (overflowable as OverflowInterface).IsOverflowing();
			}
		}
		else if ((bool)leakable && leakable is LeakingInterface)
		{
			return (leakable as LeakingInterface).IsLeaking() && (sinkPipe == null || pipeId == -1);
		}
		return false;
	}

	public bool IsFlooding()
	{
		// Flooding means the line is already full and its source is still filling.
		if (WaterLeak.fill >= 1f)
		{
			return SinkIsFilling();
		}
		return false;
	}

	public void CheckWaterFlowEndReached()
	{
	}

	public void SetSinkPipe(SinkPipe newSinkPipe)
	{
		sinkPipe = newSinkPipe;
	}

	protected override void WriteStream(PhotonStream stream)
	{
		base.WriteStream(stream);
		if (sinkPipe != null)
		{
			stream.SendNext(sinkPipe.phoView.ViewID);
		}
		else
		{
			stream.SendNext(-1);
		}
	}

	protected override void ReadStream(PhotonStream stream)
	{
		base.ReadStream(stream);
		pipeId = (int)stream.ReceiveNext();
		// A -1 from the owner means there is no pipe there, so the joint of a locally held pipe is
		// destroyed.
		if (pipeId == -1 && sinkPipe != null)
		{
			sinkPipe.DestroyJoint();
		}
	}
}
}
