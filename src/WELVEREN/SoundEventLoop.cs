/*
 * Wraps a pair of start and stop sound events for a looping sound. The isPlaying guard sends only
 * one event per transition, so repeated Play or Stop calls are ignored.
 */
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class SoundEventLoop
    {
        bool isPlaying;

        [SerializeField] 
        string loopStartEvent = "";

        [SerializeField] 
        string loopStopEvent = "";

        public SoundEventLoop(string loopStart, string loopStop)
        {
            loopStartEvent = loopStart;
            loopStopEvent = loopStop;
        }

        public void Play(GameObject emitterObject)
        {
            // Play does nothing while the loop is already marked as playing.
            if (isPlaying)
                return;

            isPlaying = true;
            SoundManager.PlaySound(loopStartEvent, emitterObject);
        }

        public void Stop(GameObject emitterObject)
        {
            // Stop does nothing unless Play ran first.
            if (!isPlaying)
                return;

            isPlaying = false;
            SoundManager.PlaySound(loopStopEvent, emitterObject);
        }
    }
}
