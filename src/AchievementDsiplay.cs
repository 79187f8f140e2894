/*
 * Holds the icon image and the title and description texts that one achievement entry displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementDsiplay : MonoBehaviour
{
    public Image icon;
    public Text title;
    public Text description;
}
