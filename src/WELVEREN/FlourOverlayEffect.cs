/*
 * Covers the local player's HUD with a flour texture and fades it away. Activate stretches the
 * image over the HUD canvas at the full start colour, and FadeOut lowers the alpha each frame
 * until the image is hidden and moved under the given parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
	public class FlourOverlayEffect : MonoBehaviour 
	{
		RawImage image;
		float screenRatio;
		Rect targetRect;

		[SerializeField] private bool resetPos = true;

		RectTransform myRect;

		Color targetColor;
		bool fadeout = false;
		Transform myParent;

		Color startColor;

		public void Activate(Character character)
		{
			if (!character.phoView.IsMine)
				return;

			fadeout = false;
			if(resetPos)
			{
				targetRect.x = Random.Range(0f, 2048f);
				targetRect.y = Random.Range(0f, 2048f);
			}            
            // The UV rect width follows the screen aspect so the texture keeps its proportions; at
            // 1920 by 1080 the ratio is about 1.78, which gives a 0.89 by 0.5 UV rect.
            screenRatio = (float) Screen.width / (float) Screen.height;
			targetRect.width = screenRatio * 0.5f;
			targetRect.height = 0.5f;
			image.uvRect = targetRect;
			targetColor = startColor;
			image.color = targetColor;
            transform.SetParent(character.PlayerHUD.CanvasRect, false);
            transform.LocalReset();
            myRect.SetLeft(0);
			myRect.SetRight( 0);
			myRect.SetTop(0);
			myRect.SetBottom(0);
			image.enabled = true;
	}

		public void FadeOut(Transform newParent)
		{
			fadeout = true;
			enabled = true;
			myParent = newParent;
		}

		void Awake () 
		{
			image = GetComponent<RawImage>();
			startColor = image.color;
			myRect = GetComponent<RectTransform>();
		}

		void Update()
		{
			if(fadeout)
			{
				// Alpha falls by one per second, so a start alpha of 1 fades out in one second.
				targetColor.a -= Time.deltaTime;
				image.color = targetColor;
				if(targetColor.a <= 0)
				{
					fadeout = false;
					enabled = false;
					image.enabled = false;
					transform.SetParent(myParent, false);
				}
			}
		}
	}
}
