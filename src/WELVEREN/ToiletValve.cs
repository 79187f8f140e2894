/*
 * Interactable that adds no behaviour to the inherited Interactable.
 */
using Rewired;
using UnityEngine;

namespace WELVEREN
{
	public class ToiletValve : Interactable
	{
	}
}
