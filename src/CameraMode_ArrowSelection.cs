/*
 * Arrow selector over the three camera-mode choices. Each enum name is shown with underscores
 * turned into spaces, so First_Person_Only reads "First Person Only".
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraMode_ArrowSelection : ArrowSelection<CameraMode_ArrowSelection.GamemodeCameraOptions>
{
    public enum GamemodeCameraOptions { All, First_Person_Only, Third_Person_Only }

    protected override string GetDisplayString(GamemodeCameraOptions selection)
    {
        return base.GetDisplayString(selection).Replace("_", " ");
    }

}
