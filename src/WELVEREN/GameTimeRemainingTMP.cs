/*
 * Copies the game mode's remaining-time string into a text field every frame.
 */
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class GameTimeRemainingTMP : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI gameTimeRemaining;

        private void Update()
        {
            gameTimeRemaining.text = GameMode.instance.GetTimeRemainingString();
        }
    }

}
