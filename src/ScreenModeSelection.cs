/*
 * Arrow selector over Unity's FullScreenMode values, using the base behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenModeSelection : ArrowSelection<FullScreenMode>
{

}
