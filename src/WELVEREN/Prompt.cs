/*
 * Singleton front end for the modal prompts: static methods close every registered prompt menu,
 * then fill and open one of four menus (general message, search, join by code, create custom
 * game). Awake registers the first instance and its four menus and destroys any later copy. Update
 * recomputes State each frame from whether any registered menu is open, and other code such as
 * SplashScreen reads it to hold back input while a prompt is up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Homebrew;
using UnityEngine.Events;
using TMPro;
using Rewired;

namespace WELVEREN
{
    public class Prompt : MonoBehaviour
    {
        public enum Prompting { No, Prompting };
        private Prompting p_state;

        private static Prompt instance;

      
        

        [SerializeField]
        private WELVERENPromptMenu mainPrompt;

        [SerializeField]
        private CreateCustomGamePrompt createPrompt;

        [SerializeField]
        private JoinViaCodePrompt joinWithCodePrompt;

        [SerializeField]
        private WELVERENSearchPrompt searchPrompt;

        

        /// <summary>
        /// With no instance it logs an error and shows nothing; the optional decline text and
        /// events are passed on unchanged for the prompt menu to handle.
        /// </summary>
        public static void DisplayPrompt(string title, string message, string accept_message, string decline_message = "", UnityAction acceptEvent = null, UnityAction declineEvent = null)
        {
            if (instance == null)
            {
                Debug.LogError("Error. You need a Prompt instance to display prompts");
                return;
            }
            Debug.Log("Displaying prompt.");
            CloseAll();
            instance.mainPrompt.title.text = title;
            instance.mainPrompt.DisplayPrompt(message, accept_message, decline_message, acceptEvent, declineEvent);
        }

        /// <summary>
        /// Closing all before opening one keeps at most one of the four prompts open.
        /// </summary>
        private static void CloseAll()
        {
            for(int i = 0; i < instance.promptMenus.Count; i++)
            {
                instance.promptMenus[i].CloseMenu();
            }
        }

        /// <summary>
        /// The callback is set before the menu opens; the button labels are always "Search" and
        /// "Cancel".
        /// </summary>
        public static void PromptSearch(string title, string message, WELVERENSearchPrompt.SearchCallback action)
        {
            CloseAll();
         
            instance.searchPrompt.SetSearchCallback(action);
            instance.searchPrompt.title.text = title;
            instance.searchPrompt.DisplayPrompt(message, "Search", "Cancel", null, null);
        }


        /// <summary>
        /// Passes the opening menu to the prompt before it opens.
        /// </summary>
        public static void PromptJoinViaCode(WELVERENMenu opener)
        {
            CloseAll();
            
            instance.joinWithCodePrompt.SetMenuThatOpened(opener);
            instance.joinWithCodePrompt.OpenMenu();
        }

        public static void PromptCreateCustomGame(WELVERENMenu opener)
        {
            CloseAll();
            instance.createPrompt.SetMenuThatOpened(opener);
            instance.createPrompt.OpenMenu();
        }

        /// <summary>
        /// Reports No when there is no instance, so it can be read before any Prompt object exists.
        /// </summary>
        public static Prompting State
        {
            get
            {
                if (instance == null) return Prompting.No;
                return instance.p_state;
            }
            // Private: only Update changes it.
            private set
            {
                instance.p_state = value;
            }
        }

        /// <summary>
        /// promptMenus must be filled here because CloseAll, IsPrompt and Update iterate over it.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                promptMenus.Add(mainPrompt);
                promptMenus.Add(createPrompt);
                promptMenus.Add(joinWithCodePrompt);
                promptMenus.Add(searchPrompt);
            }
            else Destroy(gameObject);
        }

        List<WELVERENPromptMenu> promptMenus = new List<WELVERENPromptMenu>();

        /// <summary>
        /// The result can lag by a frame: a prompt opened after this Update has run is reported
        /// from the next frame.
        /// </summary>
        private void Update()
        {
           State = Prompting.No;

           for(int i = 0; i < promptMenus.Count; i++)
            {
                if (promptMenus[i].IsOpen) State = Prompting.Prompting;
            }
        }

        /// <summary>
        /// Compares by reference against the four registered menus.
        /// </summary>
        public static bool IsPrompt(WELVERENMenu menu)
        {
            for(int i = 0; i < instance.promptMenus.Count; i++)
            {
                if(instance.promptMenus[i] == menu)
                {
                    return true;
                }
            }
            return false;
        }
       
    }
}
