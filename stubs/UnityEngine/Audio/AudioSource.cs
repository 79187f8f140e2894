// Stand-in for Unity's AudioSource and AudioClip (UnityEngine.AudioModule): settings kept; a source plays (silently) from Play until Stop when it has a clip.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Custom = 2
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool isPlaying => playing && clip != null;

        public void Play() => playing = true;

        public void Stop() => playing = false;
    }
}
