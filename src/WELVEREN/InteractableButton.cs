/*
 * Button interactable: when an interaction completes it awards point-party points to the
 * interacting character, fires onPressed with that character, runs the base completion, then plays
 * its sound.
 */
namespace WELVEREN
{
	using System;
	using UnityEngine;
	using UnityEngine.Events;
	using Photon.Pun;

	public class InteractableButton : Interactable
	{
		[SerializeField] Renderer mesh = default;
		[SerializeField] Material onMat = default;
		[SerializeField] Material offMat = default;
		
		[Serializable] public class CharacterEvent : UnityEvent<Character> { }
		public CharacterEvent onPressed;

		[Homebrew.Foldout("Point Party", false)]
		[SerializeField] int points = 1;

		[SerializeField]
		[Homebrew.Foldout("Point Party", false)]
		string pointMessage = "";

		[SerializeField] string buttonSound = "Dishwasher_BeepOn";
		
		protected override void CompleteInteraction()
		{
			GameMode.ScorePointPartyPoints(Interacting, points, pointMessage);
			
			if (onPressed != null)
				onPressed.Invoke(Interacting);
			
			base.CompleteInteraction();

			PlaySound(buttonSound);
		}
		
		/// <summary>
		/// Only swaps the renderer between onMat and offMat and keeps no on/off state of its own,
		/// so the caller decides which material shows.
		/// </summary>
		public void UpdateMaterial(bool isOn)
		{
			mesh.material = isOn ? onMat : offMat;
		}
	}
}
