namespace WELVEREN
{
	/// <summary>
	/// Camera-specific subtype of WELVERENObject with no added members.
	/// </summary>
	public class Camera_WELVERENObject : WELVERENObject
	{
	}
}
