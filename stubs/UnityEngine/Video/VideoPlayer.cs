// Stand-in for Unity's VideoPlayer (UnityEngine.VideoModule): nothing is decoded or shown.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
