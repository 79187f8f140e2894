/*
 * Serializable data holding a contamination amount and the color used for it.
 */
using UnityEngine;

namespace WELVEREN
{
	[System.Serializable]
	public class ContaminationSettings
	{
		[Header("0 means no contamination")]
		public float contaminationAmount;
		public Color contaminationColor;
	}
}
