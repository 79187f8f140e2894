using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Displays who's currently in the party and also if there is a person trying to join, it shows their progress
    /// </summary>
    public class PartyDisplay : MonoBehaviour
    {
        /// <summary>
        /// Not read by any code shown here.
        /// </summary>
        [SerializeField] private bool AllowPlayersToJoinWhenActive = true;
        
        /// <summary>
        /// Simply displays the current join percentage on the join display
        /// </summary>
        [SerializeField]
        private PartyMemberJoiningDisplay joinDisplay;

        /// <summary>
        /// Displays the current party members
        /// </summary>
        [SerializeField]
        private List<PartyMemberDisplay> displays = new List<PartyMemberDisplay>();

        /// <summary>
        /// Display of the first player
        /// </summary>
        [SerializeField] private PartyMemberDisplay playerZeroDisplay;

        /// <summary>
        /// Instantiate the party members displays we need
        /// </summary>
        private void Awake()
        {
            // Place the displays together in the same order
            displays.Clear();
            // Four displays in total: the one from the scene plus three copies made from it.
            // PartyMembers.Count must never go past four, or UpdateDisplay indexes out of range.
            displays.Add(playerZeroDisplay);
            displays.Add(Instantiate(playerZeroDisplay, playerZeroDisplay.transform.parent));
            displays.Add(Instantiate(playerZeroDisplay, playerZeroDisplay.transform.parent));
            displays.Add(Instantiate(playerZeroDisplay, playerZeroDisplay.transform.parent));
            
            // Keeps the join bar after the copied displays, which Instantiate adds at the end of
            // the parent.
            joinDisplay.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Listen to events that change the display
        /// </summary>
        private void OnEnable()
        {
            // Subscribed in OnEnable and removed in OnDisable, so a hidden display never updates
            // and is not kept alive by the static events.
            PartyManager.onPlayerAdded += UpdateDisplay;
            PartyManager.onPlayerRemoved += UpdateDisplay;
            
            // Update the display
            UpdateDisplay(null);
        }

        /// <summary>
        /// Stop listening to the party events
        /// </summary>
        private void OnDisable()
        {
            PartyManager.onPlayerAdded -= UpdateDisplay;
            PartyManager.onPlayerRemoved -= UpdateDisplay;
        }

        /// <summary>
        /// Updates the join display to show if a player is actively joining
        /// </summary>
        private void Update()
        {
            // Shown only while a player may join or leave and the party still has room.
            joinDisplay.gameObject.SetActive(PartyManager.instance.ValidJoinLeaveTime && !PartyManager.PartyIsFull);
        }
        
        /// <summary>
        /// Updates the displays to only show as many as are currently in the party
        /// </summary>
        private void UpdateDisplay(PartyMember member)
        {
            // Ignore if the party hasn't been set up
            if (PartyManager.instance == null)
            {
                // OnEnable can run before PartyManager exists; the display catches up on the next
                // add or remove event.
                return;
            }
            
            // The argument is ignored; every slot is redrawn from the full party list, so list
            // order decides which slot shows whom.
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                displays[i].Display(PartyManager.instance.PartyMembers[i]);
            }

            // Slots past the party count are hidden, e.g. two members hide slots 2 and 3.
            for (int i = PartyManager.instance.PartyMembers.Count; i < displays.Count; i++)
            {
                displays[i].gameObject.SetActive(false);
            }
        }
    }
}
