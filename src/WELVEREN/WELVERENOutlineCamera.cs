/*
 * Turns its camera on only while the character's detection has an object, and each late update
 * asks that object's mesh control to draw its outline with this camera. Awake looks the camera up
 * on the same object, and Cameras gives it the split-screen rectangle.
 */
using UnityEngine;

namespace WELVEREN
{
	public class WELVERENOutlineCamera : MonoBehaviour
	{
		public Camera Camera
		{
			get
			{
				return this.cam;
			}
		}

		private void Awake()
		{
			this.cam = base.GetComponent<Camera>();
		}

		public void LateUpdate()
		{
			if (this.character.detection.CurrentDetectedObject != null)
			{
				this.cam.enabled = true;
				this.character.detection.CurrentDetectedObject.meshControl.DrawOutline(this.cam);
				return;
			}
			this.cam.enabled = false;
		}

		[SerializeField]
		private Character character;

		private Camera cam;
	}
}
