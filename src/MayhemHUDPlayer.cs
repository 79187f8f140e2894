/*
 * A single name-and-score panel. Set writes both texts, and SetColor tints the optional image with
 * GameMode's colour for the team id, doing nothing when no image is assigned.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MayhemHUDPlayer : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI playerName;

    [SerializeField]
    private TextMeshProUGUI playerScore;

    [SerializeField]
    [Header("Optional")]
    private Image color;

    public void Set(string name, int points)
    {
        playerName.text = name;
        playerScore.text = "" + points;
    }

    public void SetColor(int teamId)
    {
        if (color != null)
            color.color = WELVEREN.GameMode.GetTeamColor(teamId);
    }
}
