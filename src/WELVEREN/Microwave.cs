/*
 * Microwave with a keypad-entered cook timer, a clock display and an explosion reaction.
 * MicrowaveButton calls AddDigit, Clear, StartMicrowave and StopMicrowave. Up to four digits build
 * currentInput, which StartMicrowave parses into curSeconds and a 0 to 59 sub-second count, and
 * Update counts these down while the door stays closed. When idle and untouched, the display shows
 * a clock derived from startTime in DaddysNightmare, or the game mode's time string otherwise.
 * Explode stops it, starts effects and frees the door as a physics body. Digit entry, clearing and
 * starting stay blocked until Reset.
 */
using System.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon;
using Photon.Pun;
using ExitGames.Client.Photon;
using UnityEngine.Events;

namespace WELVEREN
{
	public class Microwave : WELVERENObject, Electronic
	{
		public static string MOVE_X = "MoveX";
		public static string MOVE_Y = "MoveY";
		public static string Speed = "Speed";

		public enum MicrowaveState { None, Running }
		private bool USED = false;

		#region MICROWAVE PROPERTIES
		[Homebrew.Foldout("Microwave Properties", false)]
		public float rate = 15f;

		[Homebrew.Foldout("Microwave Properties", false)]
		public float startTime = 60f * 12f;

		[SerializeField]
		MicrowaveState microwaveState = MicrowaveState.None;

		[Homebrew.Foldout("Microwave Properties", false)]
		public Explosion explosion;

		[Homebrew.Foldout("Microwave Properties", false)]
		string currentInput = string.Empty;

		[Homebrew.Foldout("Microwave Properties", false)]
		public Text timeDisplay = null;

		[Homebrew.Foldout("Microwave Properties", false)]
		public GameObject myLight = null;

		[Homebrew.Foldout("Microwave Properties", false)]
		public GameObject fan = null;

		[Homebrew.Foldout("Microwave Properties", false)]
		public Door myDoor = null;

		[Homebrew.Foldout("Microwave Properties", false)]
		public MicrowaveButton[] buttons = null;

		[Homebrew.Foldout("Microwave Properties", false)]
		public MicrowaveButton startButton = null;

		[Homebrew.Foldout("Microwave Properties", false)]
		public GameObject microZone = null;

		[Homebrew.Foldout("Microwave Properties", false)]
		public Transform cameraView = null;

		string runningStartSoundEvent = "Microwave_Running";
		string runningStopSoundEvent = "Microwave_RunningStop";
		
		string colon = ":";
		string zero = "0";
		string code = "F0";
		#endregion

		// Baby Microwave
		[Homebrew.Foldout("Baby Microwave Properties", false)]
		public Transform babyWalkPosition = null;

		[Homebrew.Foldout("Baby Microwave Properties", false)]
		public Transform babyMicrowaveExit = null;

		public ParticleSystem bobbyExplosion = null;

		public GameObject myFire = null;

		private Transform exitSeat = null;
		private Color myColor;
		
		float curSeconds = 0;
		float curMilliseconds = 0;
		float curHours = 0, curMins = 0;
		int prevMilliseconds = 0;

		bool exploded = false;


		#region ENGINE METHODS
		protected override void Awake()
		{
			base.Awake();

			curHours = (int) (startTime / 60f);
			curMins  = (int) (startTime % 60f);

			myColor = timeDisplay.color;
		}

		protected void Update()
		{
			// Wraps the clock: below 60 it jumps to 779, which reads as 12:59 (779/60 = 12, 779%60
			// = 59).
			if (startTime < 60f)
			{
				startTime = 779f;
			}
			
			curHours = (int) (startTime / 60f);
			curMins = (int) (startTime % 60f);

			startTime -= Time.deltaTime;
			
			if (microwaveState == MicrowaveState.Running)
			{
				if (myDoor.GetDoorState() != Door.DoorState.Closed)
				{
					StopMicrowave();
					return;
				}

				// Counts 60 units per second, so curMilliseconds holds sixtieths of a second
				// between rollovers.
				curMilliseconds -= Time.deltaTime * 60f;

				int curms = (int) curMilliseconds;
				if (curms < 0) { curms = 0; }

				// Redraws only when the whole number changes; values under 10 get a leading zero,
				// e.g. 5 seconds and 7 give "507".
				if (curms != prevMilliseconds)
				{
					if (curms >= 10)
					{
						currentInput = curSeconds.ToString(code) + curms.ToString();
					}
					else
					{
						currentInput = curSeconds.ToString(code) + "0" + curms.ToString();
					}
					UpdateDisplay();
				}

				// When the sub-second count runs out it restarts at 59 and one second is taken;
				// the microwave stops once curSeconds falls below zero.
				if(curMilliseconds <= 0)
				{
					curMilliseconds = 59;
					curSeconds--;
					
					currentInput = curSeconds.ToString(code) + curMilliseconds.ToString(code);
					UpdateDisplay();
				}
				if (curSeconds < 0)
				{
					StopMicrowave();
				}
			}
			else if(!USED) // Show Time
			{
				if(GameMode.instance && GameMode.instance is DaddysNightmare)
				{
					if(curHours < 10)
					{
						timeDisplay.text = zero + curHours.ToString() + colon + curMins.ToString();
					}
					else
					{
						timeDisplay.text = curHours.ToString() + colon + curMins.ToString();
					}
					// This branch always sets the final text: hours unpadded, minutes padded to
					// two digits, e.g. 9 and 5 give "9:05".
					if(curMins < 10)
					{
						timeDisplay.text = curHours.ToString() + colon + zero + curMins.ToString();
					}
					else
					{
						timeDisplay.text = curHours.ToString() + colon + curMins.ToString();
					}
				}
				else
				{
					SetToGameTime();
				}
			}
		}

		public override void Interact(Character character)
		{
			base.Interact(character);
		}

		public override bool IsDetectableByCharacter(Character detector)
		{
			if (exploded)
			{
				return false;
			}
			return base.IsDetectableByCharacter(detector);
		}

		private void SetToGameTime()
		{
			if (exploded) { return; }

			if (GameMode.instance != null)
			{
				GameMode collector = GameMode.instance;
				timeDisplay.text = collector.GetGameTimeString();
			}
		}
		#endregion

		#region MICROWAVE METHODS
		private void SetMicrowaveState(MicrowaveState state)
		{
			if(state == microwaveState)
			{
				return;
			}

			microwaveState = state;

			if (microwaveState == MicrowaveState.Running)
			{
				PlaySound(runningStartSoundEvent);
			}
			else if (microwaveState == MicrowaveState.None)
			{
				PlaySound(runningStopSoundEvent);
			}
		}

		public void StartMicrowave()
		{
			if (exploded)
			{
				return;
			}
			
			if (microwaveState == MicrowaveState.Running)
			{
				return;
			}

			// The door is checked before the input; either an open door or empty input leaves the
			// microwave stopped with a short message.
			if (myDoor.GetDoorState() == Door.DoorState.Open)
			{
				timeDisplay.text = "Door";
				SetMicrowaveState(MicrowaveState.None);
				return;
			}
			
			PlaySound("Microwave_On");

			if (currentInput.Length == 0)
			{
				timeDisplay.text = "Err";
				SetMicrowaveState(MicrowaveState.None);
				return;
			}
			microZone.gameObject.SetActive(true);

			// Leading digits become seconds and the last two the sub-second count; a last pair of
			// 60 or more carries one second, e.g. "90" gives 1 second and 30, "130" gives 1 and
			// 30. Seconds are clamped to 99.
			int time = int.Parse(currentInput);
			
			float seconds = (time / 100);
			float extraMins = (int) ((time - seconds * 100) / 60);
			seconds += extraMins;
			seconds = Mathf.Clamp(seconds, 0, 99);
			
			time = time % 100;
			if (extraMins > 0) { time = time - 60; }

			float milliseconds = time;
			
			curSeconds = seconds;
			curMilliseconds = milliseconds;

			currentInput = seconds.ToString("F0") + milliseconds.ToString("F0");

			Debug.Log("Starting microwave!@!!!!!");

			SetMicrowaveState(MicrowaveState.Running);
		}

		public void StopMicrowave()
		{
			microZone.gameObject.SetActive(false);
			
			// Once exploded, input and display are not reset here, but the zone is still disabled
			// and the state set to None.
			if (!exploded)
			{
				currentInput = string.Empty;
				// Clearing USED lets the idle Update branch show the clock again.
				USED = false;
				UpdateDisplay();
			}

			SetMicrowaveState(MicrowaveState.None);
		}

		private void UpdateDisplay()
		{
			string minutes, seconds;

			minutes = seconds = string.Empty;

			// The last two characters form the right field and both fields are left-padded with
			// StaticStrings.SPACE to two characters, e.g. "130" gives SPACE+"1" and "30".
			if (currentInput.Length == 4)
			{
				minutes = currentInput.Substring(0, 2);
				seconds = currentInput.Substring(2);
			}
			else if (currentInput.Length == 3)
			{
				minutes = StaticStrings.SPACE + currentInput.Substring(0, 1);
				seconds = currentInput.Substring(1);
			}
			else if (currentInput.Length == 2)
			{
				minutes = StaticStrings.SPACE + StaticStrings.SPACE;
				seconds = currentInput;
			}
			else
			{
				minutes = StaticStrings.SPACE + StaticStrings.SPACE;
				seconds = StaticStrings.SPACE + currentInput;
			}

			timeDisplay.text = minutes + StaticStrings.COLON + seconds;
		}
		#endregion

		#region MICROWAVE REACTIONS
		public void Explode()
		{
			if (exploded)
			{
				return;
			}

			exploded = true;
			StopMicrowave();

			explosion.gameObject.SetActive(true);
			explosion.Explode();
			
			if(myFire != null)
			{
				myFire.SetActive(true);
			}

			if (myLight)
			{
				myLight.gameObject.SetActive(false);
			}

			if(fan)
			{
				fan.gameObject.SetActive(false);
			}

			// Removing the hinge and turning gravity on, non-kinematic, with an impulse of 3 along
			// -x lets the door fall off as a loose body.
			Destroy(myDoor.GetComponent<HingeJoint>());
			myDoor.gameObject.layer = Layers.Default;
			myDoor.SetRoomAsParent();
			myDoor.GetRigidbody().useGravity = true;
			myDoor.GetRigidbody().AddForce(-Vector3.right * 3, ForceMode.Impulse);
			myDoor.SetKinematic(false);
			myDoor.tag = StaticStrings.UNTAGGED;

			timeDisplay.color = Color.red;
			timeDisplay.text = "RIP";
		}

		/// <summary>
		/// Clears only the flag and text color; door, fire, light, fan and explosion objects keep
		/// what Explode set.
		/// </summary>
		public void Reset()
		{
			exploded = false;
			timeDisplay.color = myColor;
		}

		public void AddDigit(int digit)
		{
			if (exploded)
			{
				return;
			}
			// Marks the keypad used so the idle clock stops overwriting the digits; a fifth digit
			// is dropped but the display still redraws.
			USED = true;

			if (currentInput.Length < 4)
			{
				currentInput += digit.ToString();
			}

			UpdateDisplay();
		}

		public void Clear()
		{
			if (exploded)
			{
				return;
			}
			currentInput = string.Empty;
			timeDisplay.text = StaticStrings.SPACE + StaticStrings.SPACE + StaticStrings.COLON + StaticStrings.SPACE + StaticStrings.SPACE;
		}

		public void ToggleLight()
		{
		}

		public void ToggleFan()
		{

		}
		#endregion

		#region RPCS

		/// <summary>
		/// Plays the particles and shows the explosion object without calling Explode, so exploded
		/// is unchanged.
		/// </summary>
		[PunRPC]
		public void PlayBobbyExplosion()
		{
			bobbyExplosion.Play();
			explosion.gameObject.SetActive(true);
		}

		#endregion

		#region ELECTRONIC IMPLEMENTATION
		/// <summary>
		/// Always reports powered; SetPower does nothing and there is no plug.
		/// </summary>
		public bool IsPoweredOn()
		{
			return true;
		}

		public bool IsExploded()
		{
			return exploded;
		}

		public void SetPower(bool state)
		{

		}

		public PowerPlug GetPlug()
		{
			return null;
		}
		#endregion
	}
}
