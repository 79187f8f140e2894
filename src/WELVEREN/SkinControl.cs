/*
 * Tints a character's skin each frame, and hides or shows its head and head items by layer. Set
 * reads the default colour from the first skin material and writes it into the condition
 * gradients, so each gradient starts from the character's own colour. Update eases curColor toward
 * one target, picked in this order: custom colour, low oxygen, heat or cold, sickness, default. It
 * then eases the alpha on its own and passes the colour to the baby mesh. DaddyUpdate works apart
 * from this and tints the skin materials directly from the stress gradient.
 */
using UnityEngine;

namespace WELVEREN
{
	[System.Serializable]
	public class SkinControl
	{
		private float targetColorAlpha = 1f;

		private Color origColor = Color.black;

		[SerializeField]
		private Color curColor = Color.black;

		private Color mainColor = Color.black;

		private Character myCharacter;

		private string color = "_Color";

		private string stressValue = "StressValue";

		[SerializeField]
		private SkinnedMeshRenderer[] skinRenderer;

		[SerializeField]
		private SkinnedMeshRenderer[] headMeshes;

		[SerializeField]
		private SkinnedMeshRenderer[] headSkin;

		[SerializeField]
		private ColorGradients colorGradients;

		private float curAlpha;

		private GradientColorKey[] colorKeys;

		private Color heartRateColor;

		[SerializeField]
		private Color customColor;

		/// <summary>
		/// True whenever customColor is anything but Color.clear, and then the custom colour
		/// overrides every condition.
		/// </summary>
		private bool useCustomColor = false;

		private float targetIntensity;

		public Color DefaultColor
		{
			get
			{
				return origColor;
			}
		}

		/// <summary>
		/// Must run before Update, which dereferences myCharacter. With no skin renderers,
		/// origColor stays black and the gradients keep their authored keys.
		/// </summary>
		public void Set(Character character)
		{
			myCharacter = character;
			if (skinRenderer.Length > 0)
			{
				DetermineDefaultColors();
			}
		}

		public void PlayerCameraModeChanged(Cameras.Mode newMode)
		{
			if (newMode == Cameras.Mode.FirstPerson)
			{
				HideHeadFromPlayer();
			}
			else if (newMode == Cameras.Mode.ThirdPerson)
			{
				ShowHeadToPlayer();
			}
		}

		/// <summary>
		/// On unpause the head is shown again only in third person, so a first-person player keeps
		/// it hidden.
		/// </summary>
		public void OnPause(bool paused)
		{
			if (paused)
			{
				HideHeadFromPlayer();
			}
			else if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
			{
				ShowHeadToPlayer();
			}
		}

		public void Update()
		{
			UpdateBaby();
		}

		public Color GetCurColor()
		{
			return curColor;
		}

		public void SetCustomColor(Color c)
		{
			customColor = c;
			// Equals compares all four components, so only exactly (0,0,0,0) turns the override
			// off.
			if (c.Equals(Color.clear))
			{
				useCustomColor = false;
			}
			else
			{
				useCustomColor = true;
			}
		}

		/// <summary>
		/// Skipped while the baby mesh's ShouldPreventColorChanges is set; the call repeats once
		/// per skinRenderer entry, so an empty array writes nothing.
		/// </summary>
		private void SetAll(Color c)
		{
			for (int i = 0; i < skinRenderer.Length; i++)
			{
				if (!myCharacter.modelSwapper.GetBabyMesh().ShouldPreventColorChanges)
				{
					myCharacter.modelSwapper.GetBabyMesh().SetSkinColor(c, -1f);
				}
			}
		}

		private void UpdateBaby()
		{
			// Cleared every frame, so a block set elsewhere lasts only until the next UpdateBaby.
			myCharacter.modelSwapper.GetBabyMesh().ShouldPreventColorChanges = false;
			// A dead character's colour stops easing; while it still burns it is set straight to
			// black, with no alpha easing.
			if (myCharacter.dead)
			{
				if (myCharacter.stats.IsBurning())
				{
					SetAll(Color.black);
				}
				return;
			}
			if (useCustomColor)
			{
				curColor = Color.Lerp(curColor, customColor, Time.deltaTime * 4f);
			}
			else if (myCharacter.stats.oxygen <= 50f)
			{
				// Oxygen 50 samples gradient time 0 (the default colour key), 25 samples 0.5 and 0
				// samples 1. The Lerp factor deltaTime*2 is about 0.033 at 60 fps.
				curColor = Color.Lerp(curColor, colorGradients.drowning.Evaluate((50f - myCharacter.stats.oxygen) / 50f), Time.deltaTime * 2f);
			}
			else if (myCharacter.stats.IsBurning() || myCharacter.stats.IsOnFire() || myCharacter.stats.IsFreezing())
			{
				// Heat wins when burning and freezing hold together: temperature time 1 is the hot
				// end and time 0 the cold end.
				curColor = Color.Lerp(curColor, (myCharacter.stats.IsBurning() || myCharacter.stats.IsOnFire()) ? colorGradients.temperature.Evaluate(1f) : colorGradients.temperature.Evaluate(0f), Time.deltaTime * 2f);
			}
			else if (myCharacter.stats.sickness != 0f)
			{
				// Sickness is scaled by 0.01, so 40 samples time 0.4; any nonzero value, negative
				// included, enters this branch.
				curColor = Color.Lerp(curColor, colorGradients.sickness.Evaluate(myCharacter.stats.sickness * 0.01f), Time.deltaTime * 2f);
			}
			else
			{
				curColor = Color.Lerp(curColor, origColor, Time.deltaTime * 2f);
			}
			// Runs after the colour Lerp because Color.Lerp also eases alpha; this overwrites a
			// with curAlpha, so the target colours' own alpha has no effect.
			UpdateColorAlpha();
			SetAll(curColor);
		}

		private void UpdateColorAlpha()
		{
			// curAlpha starts at 0, so a new character's skin fades in toward targetColorAlpha.
			curAlpha = Mathf.Lerp(curAlpha, targetColorAlpha, Time.deltaTime * 2f);
			curColor.a = curAlpha;
		}

		public void SetTargetColorAlpha(float target)
		{
			targetColorAlpha = target;
		}

		private void UpdateVignette()
		{
		}

		/// <summary>
		/// Eases each skin material's current colour toward the stress gradient, using bpm directly
		/// as the gradient time, and passes the same bpm to the animator float.
		/// </summary>
		public void DaddyUpdate(float bpm)
		{
			for (int i = 0; i < skinRenderer.Length; i++)
			{
				heartRateColor = Color.Lerp(skinRenderer[i].material.GetColor(color), colorGradients.stress.Evaluate(bpm), Time.deltaTime * 2f);
				skinRenderer[i].material.SetColor(color, heartRateColor);
			}
			myCharacter.animController.SetFloat(stressValue, bpm);
		}

		private void DetermineDefaultColors()
		{
			// Both values come from the first material of the first skin renderer; mainColor seeds
			// the gradient keys.
			mainColor = (origColor = skinRenderer[0].materials[0].GetColor(color));
			curColor = origColor;
			DetermineGradients();
			colorGradients.SetStressDefaults(origColor);
		}

		private void DetermineGradients()
		{
			// colorKeys returns a copy, so each edited array must be written back with SetKeys.
			// Each gradient needs at least one key, and temperature needs at least two, since its
			// key 1 takes the default.
			colorKeys = colorGradients.burning.colorKeys;
			colorKeys[0].color = mainColor;
			colorGradients.burning.SetKeys(colorKeys, colorGradients.freezing.alphaKeys);
			colorKeys = colorGradients.freezing.colorKeys;
			colorKeys[0].color = mainColor;
			colorGradients.freezing.SetKeys(colorKeys, colorGradients.freezing.alphaKeys);
			colorKeys = colorGradients.temperature.colorKeys;
			colorKeys[1].color = mainColor;
			colorGradients.temperature.SetKeys(colorKeys, colorGradients.temperature.alphaKeys);
			colorKeys = colorGradients.drowning.colorKeys;
			colorKeys[0].color = mainColor;
			colorGradients.drowning.SetKeys(colorKeys, colorGradients.drowning.alphaKeys);
			colorKeys = colorGradients.sickness.colorKeys;
			colorKeys[0].color = mainColor;
			colorGradients.sickness.SetKeys(colorKeys, colorGradients.sickness.alphaKeys);
		}

		public void HideHeadFromPlayer()
		{
			for (int i = 0; i < headMeshes.Length; i++)
			{
				// Only the head GameObjects themselves change layer, while the hat and glasses
				// change along with all their children.
				headMeshes[i].gameObject.layer = myCharacter.playerId + 13;
			}
			GameObject currentHat = myCharacter.modelSwapper.GetCurrentHat();
			if (currentHat != null)
			{
				currentHat.gameObject.SetLayerRecursively(myCharacter.playerId + 13);
			}
			GameObject currentGlasses = myCharacter.modelSwapper.GetCurrentGlasses();
			if (currentGlasses != null)
			{
				currentGlasses.gameObject.SetLayerRecursively(myCharacter.playerId + 13);
			}
		}

		public void ShowHeadToPlayer()
		{
			for (int i = 0; i < headMeshes.Length; i++)
			{
				headMeshes[i].gameObject.layer = Layers.Default;
			}
			GameObject currentHat = myCharacter.modelSwapper.GetCurrentHat();
			if (currentHat != null)
			{
				currentHat.gameObject.SetLayerRecursively(0);
			}
			GameObject currentGlasses = myCharacter.modelSwapper.GetCurrentGlasses();
			if (currentGlasses != null)
			{
				currentGlasses.gameObject.SetLayerRecursively(0);
			}
		}

		private void DrawHeadShadow()
		{
			for (int i = 0; i < headMeshes.Length; i++)
			{
			}
		}

		public void SetHeads(SkinnedMeshRenderer[] heads)
		{
			headMeshes = heads;
		}

		public void SetSkins(SkinnedMeshRenderer[] skins)
		{
			// Replacing the skins after Set does not re-read the default colour or redo the
			// gradients.
			skinRenderer = skins;
		}

		[System.Serializable]
		public struct ColorGradients
		{
			public Gradient burning;

			public Gradient freezing;

			public Gradient drowning;

			public Gradient temperature;

			public Gradient stress;

			public Gradient sickness;

			public void SetStressDefaults(Color defaultColor)
			{
				// With fewer than four stress keys nothing changes. Otherwise keys 1 and 2 both
				// take the default colour, and the array is assigned back because colorKeys hands
				// out a copy.
				if (stress.colorKeys.Length >= 4)
				{
					GradientColorKey[] array = stress.colorKeys;
					array[1].color = defaultColor;
					array[2].color = defaultColor;
					stress.colorKeys = array;
				}
			}
		}
	}
}
