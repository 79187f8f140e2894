/*
 * Burner igniter. While it is held, it rolls a number about once per second and lights toActivate
 * if the roll beats 7 and gas and propane are on; the hold ends on release.
 */
using UnityEngine;

namespace WELVEREN
{

public class StarterValve : Interactable
{
	public GasValve gas;

	public GameObject toActivate;
	public PropaneTrigger propaneTrigger;

	public float starterSoundFreq = 1f;

	private string starterNoise = "";

	public float randomNumber = 7f;

	private string grillStart = "";

	protected override bool ExitInteractingStateCondition()
	{
		return Interacting.controls.interactUp;
	}

	protected override void UpdateInteracting()
	{
		base.UpdateInteracting();
		if (Time.time > starterSoundFreq)
		{
			PlaySound(starterNoise);
			// Integer Range excludes 10, so rolls run from 1 to 9. Only 8 or 9 try the burner,
			// every frame until the next roll.
			randomNumber = Random.Range(1, 10);
			starterSoundFreq = Time.time + 1f;
		}
		if (randomNumber > 7f)
		{
			StartBurner();
		}
	}

	protected override void Update()
	{
		base.Update();
		if (gas._ValveState == Valve.ValveState.TurningOff)
		{
			toActivate.SetActive(value: false);
		}
	}

	public void StartBurner()
	{
		if (gas._ValveState == Valve.ValveState.On && propaneTrigger.PropaneSet && propaneTrigger.propane.valve._ValveState == Valve.ValveState.On)
		{
			toActivate.SetActive(value: true);
			PlaySound(grillStart);
		}
	}
}
}
