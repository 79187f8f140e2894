/*
 * Text component helper. DisplayText cancels any display coroutine still running on this object
 * and starts a new one with the given text and timings (2.5 s display and 1 s fade by default).
 * The coroutine yields once and ends without changing the text. myText is looked up in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace WELVEREN
{
    public class TextControl : MonoBehaviour
    {
        Text myText;
        Coroutine curRoutine;

        void Start()
        {
            myText = GetComponent<Text>();
        }

        public void DisplayText(string newText, float displayTime = 2.5f, float fadeTime = 1)
        {
            // Keeping curRoutine lets a new call replace a running display instead of running
            // alongside it.
            if (curRoutine != null)
            {
                StopCoroutine(curRoutine);
            }

            curRoutine = StartCoroutine(DisplayTextIEnumerator(newText, displayTime, fadeTime));
        }

        IEnumerator DisplayTextIEnumerator(string newText, float displayTime, float fadeTime)
        {
            yield return null;
        }


    }
}
