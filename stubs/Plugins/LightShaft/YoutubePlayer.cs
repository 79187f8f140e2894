// Stand-in for LightShaft's YouTube player (LightShaft.Scripts): logs the video it is asked to play; nothing is fetched or shown.
using UnityEngine;

namespace LightShaft.Scripts
{
    public class YoutubePlayer : MonoBehaviour
    {
        public void Play(string url) => Debug.Log("YoutubePlayer: play " + url);
    }
}
