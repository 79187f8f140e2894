/*
 * On enable, shows the header and the value only when the gamemode's XPartyPointsWins option is
 * on, filling in pointsToWin; without a GameMode instance, both are left as they are.
 */
using UnityEngine;
using TMPro;
using WELVEREN;

public class PointsToWinDisplay : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI header;

    [SerializeField]
    private TextMeshProUGUI points;

    private void OnEnable()
    {
        if(GameMode.instance == null)
        {
            return;
        }
        header.enabled = points.enabled = GameMode.instance.Settings.Options.XPartyPointsWins;
        points.text = "" + GameMode.instance.Settings.Options.pointsToWin;
    }
}
