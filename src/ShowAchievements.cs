/*
 * Both public methods have empty bodies, so calling either does nothing.
 */
using UnityEngine;

public class ShowAchievements : MonoBehaviour
{
    public void ShowAchievementUI()
    {

    }

    public void ResetAllAchievements()
    {

    }
}
