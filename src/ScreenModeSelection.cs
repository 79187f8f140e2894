using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;

/// <summary>
/// Uses the FullScreenMode enum names as labels.
/// </summary>
public class ScreenModeSelection : ArrowSelection<FullScreenMode>
{

}
