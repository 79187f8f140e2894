/*
 * Each frame, activates the object only while GameMode's remaining time is below timeRemaining
 * (default 60), and does nothing without a GameMode.
 */
using UnityEngine;
using WELVEREN;

public class SetObjectActiveBasedOnGameTime : MonoBehaviour
{
    [SerializeField]
    private float timeRemaining = 60f;
    [SerializeField]
    private GameObject gameObjectToControl;

    private void Update()
    {
        if(GameMode.instance == null) { return; }

        gameObjectToControl.SetActive(GameMode.instance.GetTimeRemaining() < timeRemaining);
    }
}
