/*
 * Launches an executable two folders above the data folder, then quits.
 */
using UnityEngine;
public class WELVERENClassicButton : MonoBehaviour
{
    public void OpenClassic()
    {
        System.Diagnostics.Process.Start(Application.dataPath + "/../../Classic/WhosYourDaddy.exe");
        Application.Quit();
    }
}
