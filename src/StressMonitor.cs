/*
 * Fills the stress bar image; a stress of 50 fills half of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StressMonitor : WELVEREN.DaddyWatchScreen
{
    public Image stressBar;

    public void ChangeStress(float stress)
    {
        stressBar.fillAmount = stress / 100f;
    }
}
