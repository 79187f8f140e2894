/*
 * Runs a battery-powered vacuum item that drives a suck zone. Holding use starts it if the battery
 * has power. Running enables the zone object, the jiggler and the suck particles, and drains 14
 * power per second. It stops at zero power or when the action button is released. Plugging into an
 * outlet pins the vacuum to the outlet's hand target and charges it at 10 per second, with four
 * lights tracking the level and an effect on reaching 100 after a drain. Picking it up or moving
 * it unplugs it, and uses with queuedActionImmediately defer to the base behaviour.
 */
namespace WELVEREN
{
	using FIMSpace.Jiggling;
	using Homebrew;
	using UnityEngine;

	[RequireComponent(typeof(Battery))]
	public class Vacuum : Edible
	{
		public ParticleSystem suckEffect;
		public int totalSuckage = 0;
		public ParticleSystemArray popEffect;
		public Transform suckZoneTransform;

		private bool running = false;
		/// <summary>
		/// Ensures the charge hum start sound plays once per plug-in and the stop sound plays once
		/// after unplugging.
		/// </summary>
		private bool chargeLoopPlaying = false;

		// [INTERACTIVE PLUG]
		public Battery battery;
		public ParticleSystemArray chargedEffect;
		private PowerOutlet_Interactable powerOutlet;
		[SerializeField]
		FJiggling_Active jiggler;

		private ParticleSystem.EmissionModule tempModule;

		/// <summary>
		/// Cleared whenever the vacuum runs with power, so the done-charging effect plays only on
		/// reaching 100 after a drain.
		/// </summary>
		bool charged = true;

		public bool IsRunning()
		{
			return running;
		}

		public void SetOutlet(PowerOutlet_Interactable outlet)
		{
			// Passing the same outlet again does nothing, so the plug sounds do not replay.
			if(outlet == powerOutlet)
			{
				return;
			}

			if(outlet == null && powerOutlet)
			{
				// Unplugging tells the old outlet to release its battery.
				powerOutlet.SetBatteryTo(null);
			}

			powerOutlet = outlet;

			if(outlet)
			{
				PlaySound(pluggedInSound);

				if(!chargeLoopPlaying)
				{
					PlaySound(chargingLoopStart);

					chargeLoopPlaying = true;
				}

				transform.parent = outlet.vacuumPlugHandTarget.transform;
				// Offsetting by the negated hold point lands holdPos on the outlet's target.
				transform.localPosition = -holdPos.localPosition;
				transform.localRotation = Quaternion.identity;
			}
			else
			{
				SetRoomAsParent();
			}
		}
		string startSound = "SuperSucker_Start";
		string stopSound = "SuperSucker_Stop";
		string chargingLoopStart = "SuperSucker_Insert_Charger";
		string chargingLoopStop = "SuperSucker_ChargeHum_Stop";
		string noChargeUse = "SuperSucker_NoBattery";
		string pluggedInSound = "SuperSucker_ChargeHum";
		string doneCharging = "SuperSucker_FinishCharge";


		protected override void Awake()
		{
			base.Awake();

			powerLights.Init();

			battery = GetComponent<Battery>();
			powerLights.UpdateLights(battery.GetPower());
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();

			//LITTLE HACK :D
			if(powerOutlet)
			{
				// Reapplied every frame while plugged, so the vacuum stays pinned and kinematic on
				// the outlet.
				transform.parent = powerOutlet.vacuumPlugHandTarget.transform;
				SetKinematic(true);
				transform.localPosition = -holdPos.localPosition;
				transform.localRotation = Quaternion.identity;
			}
		}

		protected void SetRunning(bool toSet)
		{
			// Repeat calls with the same value return early, so the start and stop sounds play
			// once per change.
			if(toSet == running)
			{
				return;
			}

			running = toSet;

			if(running)
			{
				jiggler.enabled = true;
				jiggler.JiggleFrequency = 64f;
				jiggler.JiggleTiltValue = 0.75f;

				// The emission module is a struct handle, but setting rateOverTime through the
				// copy still changes the particle system.
				tempModule = suckEffect.emission;
				PlaySound(startSound);

				tempModule.rateOverTime = 25.0f;
				suckZoneTransform.gameObject.SetActive(true);
			}
			else
			{
				PlaySound(stopSound);

				jiggler.enabled = false;

				tempModule = suckEffect.emission;
				tempModule.rateOverTime = 0.0f;
				suckZoneTransform.gameObject.SetActive(false);
				suckEffect.Simulate(Time.deltaTime, true, false);
			}
		}

		protected override void InitializeControlMessages()
		{
			SetItemControlMessages(new string[] { "Suck", "Throw", "Move" });
			SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
		}

		public override void PostStretchLateUpdate()
		{
			suckEffect.Simulate(Time.deltaTime, true, false);
		}

		protected override void ItemUpdate()
		{
			base.ItemUpdate();

			if(powerOutlet)
			{
				// For example, an empty battery reaches 100 after 10 seconds plugged in.
				battery.AddPower(Time.deltaTime * 10.0f);
				powerLights.UpdateLights(battery.GetPower());

				//just charged!
				if(!charged && battery.GetPower() >= 100.0f)
				{
					charged = true;
					chargedEffect.Play(false);

					PlaySound(doneCharging);
				}
			}
			else if(chargeLoopPlaying)
			{
				PlaySound(chargingLoopStop);

				chargeLoopPlaying = false;
			}
		}

		protected override void ExitDetectableState()
		{
			base.ExitDetectableState();
		}

		protected override void UpdateDetectableState(bool isMine)
		{
			base.UpdateDetectableState(isMine);

			if(powerOutlet)
			{
				SetKinematic(true);
			}
		}

		protected override void EnterHeldState()
		{
			SetOutlet(null);

			base.EnterHeldState();
		}

		protected override void EnterBeingMovedState()
		{
			SetOutlet(null);

			base.EnterBeingMovedState();
		}

		protected override void EnterBeingUsedState()
		{
			base.EnterBeingUsedState();

			if(queuedActionImmediately)
			{
				Debug.LogError("EATING VACUM");
				return;
			}

			// The jiggler is replaced with the holder's right-hand jiggler, which SetRunning then
			// drives.
			rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
			jiggler = GetCharacter().bodyParts.GetRightHandJiggler();

			// With an empty battery the vacuum only plays the no-charge sound and never starts,
			// but use lasts until release.
			if(battery.GetPower() <= 0.0f)
			{
				PlaySound(noChargeUse);
				return;
			}

			SetRunning(true);
		}

		protected override void ExitBeingUsedState()
		{
			base.ExitBeingUsedState();

			if(queuedActionImmediately)
			{
				return;
			}

			SetRunning(false);
			suckEffect.Clear();
		}

		protected override bool ExitBeingUsedStateCondition()
		{
			if(queuedActionImmediately)
			{
				return base.ExitBeingUsedStateCondition();
			}

			return !myCharacter.controls.actionHeld;
		}

		protected override void UpdateBeingUsedState()
		{
			if(queuedActionImmediately)
			{
				base.UpdateBeingUsedState();
				return;
			}

			if(battery.GetPower() > 0.0f)
			{
				charged = false;
			}

			// Draining at 14 per second empties a full 100 in about 7.1 seconds.
			battery.AddPower(-Time.deltaTime * 14.0f);
			powerLights.UpdateLights(battery.GetPower());

			if(battery.GetPower() <= 0.0f)
			{
				SetRunning(false);
			}
		}

		[System.Serializable]
		public class PowerLights
		{
			[System.Serializable]
			public class PowerLight
			{
				public Material lightMat;
				public MeshRenderer lightRenderer;
				private Color startColor;
				private Color targetColor;
				private Color curColor;

				string emission = "_EmissionColor";

				public void Init()
				{
					startColor = lightRenderer.material.GetColor(emission);
					// The full glow is 135 times the starting emission colour.
					targetColor = startColor * 135.0f;

					curColor = startColor;
				}

				public void SetPower(float powerLevel)
				{
					// The input is divided by 25, and Color.Lerp clamps it to 0–1. For example, at
					// level 60 the four lights get 60, 35, 10 and −15, giving 1, 1, 0.4 and 0.
					curColor = Color.Lerp(startColor, targetColor, powerLevel / 25.0f);

					lightRenderer.material.SetColor(emission, curColor);
				}
			}

			/// <summary>
			/// UpdateLights reads indexes 0 to 3 directly, so at least four entries are needed.
			/// </summary>
			public PowerLight[] powerLights = new PowerLight[4];

			public void Init()
			{
				for(int i = 0; i < powerLights.Length; i++)
				{
					powerLights[i].Init();
				}
			}

			public void UpdateLights(float powerLevel)
			{
				powerLights[0].SetPower(powerLevel);
				powerLights[1].SetPower(powerLevel - 25.0f);
				powerLights[2].SetPower(powerLevel - 50.0f);
				powerLights[3].SetPower(powerLevel - 75.0f);
			}
		}

		public PowerLights powerLights;
	}
}
