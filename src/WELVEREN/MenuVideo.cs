/*
 * Subscribes to GameManager state changes while enabled. The video player is switched off when the
 * state is InGame and on for every other state.
 */
using UnityEngine;
using UnityEngine.Video;

namespace WELVEREN
{
    public class MenuVideo : MonoBehaviour
    {
        [SerializeField]
        private VideoPlayer video;

        private void OnEnable()
        {
            GameManager.instance.onGameStateChanged += EnableVideo;
        }

        private void OnDisable()
        {
            GameManager.instance.onGameStateChanged -= EnableVideo;
        }

        private void EnableVideo(GameManager.GameState state)
        {
            video.enabled = state != GameManager.GameState.InGame;
        }
    }
}
