/*
 * Valve subtype holding a propane trigger; completing interaction runs the base behaviour.
 */
namespace WELVEREN
{

public class GasValve : Valve
{
	public PropaneTrigger propaneTrigger;

	protected override void CompleteInteraction()
	{
		base.CompleteInteraction();
	}
}
}
