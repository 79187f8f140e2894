/*
 * Invokes timerAction after waiting timer seconds, with methods suited to UnityEvents for starting
 * and cancelling the wait.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace Michsky.UI.Zone
{
    public class TimedAction : MonoBehaviour
    {
        [Header("TIMING (SECONDS)")]
        public float timer = 4;

        [Header("TIMER EVENT")]
        public UnityEvent timerAction;

        IEnumerator TimedEvent()
        {
            yield return new WaitForSeconds(timer);
            timerAction.Invoke();
        }

        public void StartIEnumerator()
        {
            // Starting the coroutine by name is what lets StopCoroutine with the same name cancel
            // it before timerAction runs.
            StartCoroutine("TimedEvent");
        }

        public void StopIEnumerator()
        {
            StopCoroutine("TimedEvent");
        } 
    }
}
