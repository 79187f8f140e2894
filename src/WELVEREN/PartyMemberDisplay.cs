using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

namespace WELVEREN
{
    /// <summary>
    /// Displaying a party member.
    /// All they do is have their name and a few images tinted in the player's color
    /// </summary>
    public class PartyMemberDisplay : MonoBehaviour
    {
        /// <summary>
        /// Displays the player's WELVEREN Name
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI welverenName;

        /// <summary>
        /// Mulitple images used to show the player's color
        /// </summary>
        [SerializeField]
        private Image[] player_color;
        
        /// <summary>
        /// Displays the party member's name and colors
        /// </summary>
        /// <param name="partyMember"></param>
        public void Display(PartyMember partyMember)
        {
            // Reactivates a slot that PartyDisplay hid when the party was smaller.
            gameObject.SetActive(true);
            
            welverenName.text = partyMember.WELVEREN_Name;

            for (int i = 0; i < player_color.Length; i++)
            {
                // Every image gets the same border color, so the player's color is the only thing
                // that tells slots apart.
                player_color[i].color = partyMember.Colors.BorderColor;
            }
        }
    }
}
