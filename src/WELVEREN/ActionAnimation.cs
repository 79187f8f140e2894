/*
 * Lists which animation an action plays, either None or Stab.
 */
namespace WELVEREN
{
	public enum ActionAnimation
	{
		None,
		Stab
	}
} //WELVEREN
