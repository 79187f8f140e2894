/*
 * Exposes a camera through a read-only property; when the component is reset in the editor, Reset
 * fills the field from the same object's Camera.
 */
using UnityEngine;

namespace WELVEREN
{
	public class WELVERENOcclusionCam : MonoBehaviour
	{
		[SerializeField]
		private Camera cam;

		public Camera Camera
		{
			get
			{
				return this.cam;
			}
		}

		private void Reset()
		{
			this.cam = base.GetComponent<Camera>();
		}
	}
}
