/*
 * Wraps the AudioSource on the same object. Awake fetches it and, when threeDSound is set, makes
 * it fully 3D with custom rolloff between 1 and 10 units. Start then sets its volume from
 * soundType. Play picks a random clip from variations, if there are any, and starts it only when
 * nothing is already playing.
 */
using UnityEngine;

namespace WELVEREN
{
    public class AudioSourceHandler : MonoBehaviour
    {
        public AudioSource aud;

        public AudioClip[] variations;

        public bool threeDSound = true;

        public SoundType soundType;

        void Awake()
        {
            aud = GetComponent<AudioSource>();

            if (threeDSound)
            {
                aud.spatialBlend = 1;
                aud.rolloffMode = AudioRolloffMode.Custom;
                aud.minDistance = 1.0f;
                aud.maxDistance = 10.0f;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            Reload();
        }

        public void Reload()
        {
            // Any soundType other than Quiet or Normal falls through to full volume 1.0.
            if(soundType == SoundType.Quiet)
            {
                aud.volume = 0.33f;
            }
            else if(soundType == SoundType.Normal)
            {
                aud.volume = 0.66f;
            }
            else
            {
                aud.volume = 1.0f;
            }
        }

        public void Play()
        {
            // A call made while a clip is still playing is ignored, so Play does not restart or
            // swap the current clip.
            if (!aud.isPlaying)
            {
                if (variations.Length > 0)
                {
                    aud.clip = variations[Random.Range(0, variations.Length)];
                }
                aud.Play();
            }
        }

        public void Stop()
        {
            if (aud.isPlaying)
            {
                aud.Stop();
            }
        }
    }
}
