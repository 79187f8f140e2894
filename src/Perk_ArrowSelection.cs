/*
 * Arrow selector over perk availability choices. Enum names are shown with underscores replaced by
 * spaces.
 */
using UnityEngine;
using WELVEREN;

public class Perk_ArrowSelection : ArrowSelection<Perk_ArrowSelection.BuffOption>
{
	public enum BuffOption {Enabled, Off, Baby_Only, Daddy_Only }

	protected override string GetDisplayString(BuffOption selection)
	{
		return base.GetDisplayString(selection).Replace("_", " ");
	}
}
