/*
 * Search prompt built on WELVERENPromptMenu. Its DisplayPrompt ignores the caller's callbacks and
 * wires accept to Search and decline to CancelSearch. UpdateSearch stores the query text, and
 * Search passes the stored query to the callback set by SetSearchCallback, doing nothing if no
 * callback is set.
 */
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class WELVERENSearchPrompt : WELVERENPromptMenu
    {
        public delegate void SearchCallback(string s);

        private TMP_InputField searchInput;
        private string queryString;
        private SearchCallback callback;

        public override void DisplayPrompt(string message, string acceptOption, string declineOption, UnityEngine.Events.UnityAction acceptEvent = null, UnityEngine.Events.UnityAction declineEvent = null)
        {
            base.DisplayPrompt(message, acceptOption, declineOption, Search, CancelSearch);
        }

        public void SetSearchCallback(SearchCallback callback)
        {
            this.callback = callback;
        }

        public void UpdateSearch(string value)
        {
            queryString = value;
        }

        void Search()
        {
            callback?.Invoke(queryString);
        }

        /// <summary>
        /// Decline only closes the prompt, through the listener the base class adds.
        /// </summary>
        void CancelSearch()
        {
            
        }
    }
}
