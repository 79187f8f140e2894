/*
 * Valve subtype whose SetOff step just runs the base Valve behaviour.
 */
namespace WELVEREN
{

public class PropaneValve : Valve
{
	private Propane propane;

	protected override void SetOff()
	{
		base.SetOff();
	}
}
}
