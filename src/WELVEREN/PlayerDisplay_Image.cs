/*
 * Shows a pooled PlayerDisplay's render texture in a RawImage. The Display getter lazily takes a
 * display from the pool unless one is assigned in the inspector, and disabling the component
 * closes that display so it returns to the pool. When partyMemberToDisplay is zero or more,
 * enabling shows that party member automatically.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PlayerDisplay_Image : MonoBehaviour
    {
        /// <summary>
        /// -1 turns off the automatic display on enable; any other value indexes PartyManager's
        /// member list and must be in range.
        /// </summary>
        [SerializeField] private int partyMemberToDisplay = -1;
        [SerializeField] private RawImage image;

        [Header("Debug")]
        [SerializeField] private PlayerDisplay specificDisplay;
        [Header("Debug")]
        [SerializeField] private PlayerDisplay p_display;
        /// <summary>
        /// specificDisplay takes priority; otherwise the pooled display is kept until OnDisable
        /// clears p_display.
        /// </summary>
        private PlayerDisplay Display
        {
            get
            {
                if(specificDisplay != null) { return specificDisplay; }
                if (p_display == null)
                {
                    p_display = PlayerDisplay.GetDisplay();
                }
                return p_display;
            }
        }


        private void OnEnable()
        {
            if(partyMemberToDisplay > -1)
            {
                DisplayPlayer(PartyManager.instance.PartyMembers[partyMemberToDisplay]);
            }
        }

        private void Reset()
        {
            image = GetComponent<RawImage>();
        }

        public void DisplayPlayer(PartyMember toDisplay)
        {
            image.texture = Display.RenderTexture;
            image.enabled = true;
            Display.DisplayPlayer(toDisplay);
        }

        public void DisplayPlayer(LobbyPlayer player, CharacterType toDisplay)
        {
            image.texture = Display.RenderTexture;
            image.enabled = true;
            Display.DisplayPlayer(player, toDisplay);
        }
        /// <summary>
        /// Unlike the other two overloads, this one leaves image.enabled unchanged.
        /// </summary>
        public void DisplayPlayer(PartyMember partyMember, CharacterType toDisplay)
        {
            image.texture = Display.RenderTexture;
            Display.DisplayPlayer(partyMember, toDisplay);

        }

        /// <summary>
        /// Reading Display here can itself take a display from the pool when none is held;
        /// whichever display it returns, including an assigned specificDisplay, is closed.
        /// </summary>
        private void OnDisable()
        {
            if(Display != null)
            {
                Display.Close();
                p_display = null;
            }
        }
    }
}
