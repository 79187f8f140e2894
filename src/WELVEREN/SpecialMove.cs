/*
 * Runs a special move as a three-state machine. On the owning client, a dance press in None starts
 * the move: UseSpecialMove sets Using and fires the animator trigger. The timer calls MoveFinished
 * after animationTime, and Cooldown returns to None on the next frame. Subclasses override the
 * start and finish steps.
 */
using Photon;
using ExitGames.Client.Photon;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
	public class SpecialMove : MonoBehaviour
	{
		public enum State
		{
			None,
			Using,
			Cooldown
		}

		[SerializeField]
		private State state = State.None;

		[Foldout("Animation", false)]
		public string AnimationName;

		[Foldout("Animation", false)]
		public float animationTime = 1f;

		private float animationTimer;

		protected Character myCharacter;

		public void SetCharacter(Character character)
		{
			myCharacter = character;
		}

		/// <summary>
		/// Every state change restarts the timer, so each Using phase lasts a full animationTime: 1
		/// s is about 60 frames at 60 fps.
		/// </summary>
		protected virtual void SetState(State state)
		{
			this.state = state;
			animationTimer = 0f;
		}

		protected virtual void Update()
		{
			if (myCharacter.phoView.IsMine && state == State.None && myCharacter.controls.danceDown)
			{
				UseSpecialMove();
			}
			if (state == State.Using)
			{
				animationTimer += Time.deltaTime;
				if (animationTimer >= animationTime)
				{
					MoveFinished();
				}
			}
			else if (state == State.Cooldown)
			{
				SetState(State.None);
			}
		}

		protected virtual void UseSpecialMove()
		{
			SetState(State.Using);
			myCharacter.animController.SetTrigger(AnimationName);
		}

		protected virtual void MoveFinished()
		{
			SetState(State.Cooldown);
		}
	}
}
