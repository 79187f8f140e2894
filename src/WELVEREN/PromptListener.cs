using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Class that listens for a specific button to be pressed
    /// </summary>
    public class PromptListener
    {
        // The delegate type for onPromptComplete
        public delegate void PromptComplete(bool accepted, int rewiredId, string options);

        // Action that is called when the prompt is complete
        private PromptComplete onPromptComplete;


        // The currently running coroutine
        private Coroutine listener;

        /// <summary>
        /// Constructor
        /// </summary>
        public PromptListener(PromptComplete onPromptComplete)
        {
            // The callback is only stored here; nothing in this class invokes it or starts the
            // listener coroutine.
            this.onPromptComplete = onPromptComplete;
        }
    }
}
