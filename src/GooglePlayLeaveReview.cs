/*
 * Offers a handler that opens the game's Google Play store page. The GameObject deactivates itself
 * every time it becomes enabled.
 */
using UnityEngine;

public class GooglePlayLeaveReview : MonoBehaviour
{
    private enum State
    {
        None,
        Requesting,
        Error,
        Success
    }

    [SerializeField]
    private State state;
    private const string REVIEW = "GP_REVIEW";

    void OnEnable()
    {
        gameObject.SetActive(false);
        PlayerPrefs.GetInt(REVIEW, 0);
    }

    public void LeaveReview()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.examplegame");
    }
}
