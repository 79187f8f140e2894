/*
 * Shows text messages one at a time through a timed sequence: optional delay, fade in, hold, fade
 * out. DisplayMessage starts a message when idle and queues it otherwise. Update advances the
 * state each frame and starts the next queued message when a fade-out ends. HardMessage shows text
 * at full alpha at once and sets state to None, cutting off the running message while the queue
 * stays intact.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class MessageDisplay : MonoBehaviour
    {
        /// <summary>
        /// Holds a DisplayMessage call's arguments while another message is running.
        /// </summary>
        private struct QueuedMessage
        {
            public string text;
            public float delayTime;
            public float displayTime;
            public float fadeMultiplier;
        }
        Queue<QueuedMessage> queuedMessages = new Queue<QueuedMessage>();
        public TextMeshProUGUI textBox;
        /// <summary>
        /// Working values for the current message: delayTime and displayTime count down to zero,
        /// and fadeTimer counts up to 1 in each fade.
        /// </summary>
        private float delayTime, displayTime, fadeTimer, fadeMultiplier;
        Color c;
        public enum State { None, Delay, FadeIn, Display, FadeOut }
        public State state;

        private void Awake()
        {
            // Makes the text transparent so nothing shows before the first message.
            Reset();
        }

        public void Reset()
        {
            c = textBox.color;
            c.a = 0;
            textBox.color = c;
        }
        public void HardMessage(string text)
        {
            textBox.text = text;
            c = textBox.color;
            c.a = 1;
            textBox.color = c;
            state = State.None;
        }
        void DisplayMessage(QueuedMessage message)
        {
            DisplayMessage(message.text, message.delayTime, message.displayTime, message.fadeMultiplier);
        }
        public void DisplayMessage(string text, float delayTime = 0f, float displayTime = 3f, float fadeMultiplier = 1f)
        {
            // Any state other than None means a message is running, so this call waits in
            // first-in, first-out order.
            if (state != State.None)
            {
                queuedMessages.Enqueue(new QueuedMessage { text = text, delayTime = delayTime, displayTime = displayTime, fadeMultiplier = fadeMultiplier});
                return;
            }

            textBox.text = text;
            this.delayTime = delayTime;
            this.displayTime = displayTime;
            this.fadeMultiplier = fadeMultiplier;
            fadeTimer = 0;

            // A delay of zero or less skips the Delay state.
            if(delayTime > 0)
            {
                state = State.Delay;
                return;
            }

            state = State.FadeIn;
        }

        private void Update()
        {
            if (state == State.None)
                return;

            if(state == State.Delay)
            {
                delayTime -= Time.deltaTime;
                if(delayTime <= 0)
                {
                    state = State.FadeIn;
                }
            }
            else if(state == State.FadeIn)
            {
                // fadeMultiplier scales fade speed; e.g., 2 makes a fade take 0.5 s, and 0 keeps
                // fadeTimer from ever reaching 1.
                fadeTimer += Time.deltaTime * fadeMultiplier;
                c = textBox.color;
                c.a = Mathf.Lerp(0, 1f, fadeTimer);
                textBox.color = c;
                if (fadeTimer >= 1)
                {
                    fadeTimer = 0;
                    state = State.Display;
                }
            }
            else if(state == State.Display)
            {
                displayTime -= Time.deltaTime;
                if(displayTime <= 0)
                {
                    state = State.FadeOut;
                }
            }
            else if(state == State.FadeOut)
            {
                fadeTimer += Time.deltaTime * fadeMultiplier;
                c = textBox.color;
                c.a = Mathf.Lerp(1, 0f, fadeTimer);
                textBox.color = c;
                if (fadeTimer >= 1)
                {
                    fadeTimer = 0;
                    // State goes to None before dequeuing, so DisplayMessage starts the next
                    // message instead of queueing it again.
                    state = State.None;
                    if(queuedMessages.Count > 0)
                    {
                        DisplayMessage(queuedMessages.Dequeue());
                    }
                }
            }

        }
    }
}
