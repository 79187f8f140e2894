/*
 * Lists one party member's unlocked rewards, split into perk and skin sections. ResetBox hides
 * every pooled button, both sections and the box itself. Each AddReward call reactivates the box
 * and its section, takes a free button from the pool and moves it under the matching grid. Buttons
 * stay active until ResetBox runs, so buttons from an earlier batch remain shown unless it is
 * called first.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace WELVEREN
{
    public class RewardBox : MonoBehaviour
    {
        public TextMeshProUGUI playerNameBox;
        public List<ProfileScreenButton> rewards;

        public Transform perks;
        public Transform skins;

        public GridLayoutGroup perkGrid;
        public GridLayoutGroup skinGrid;

        public void ResetBox()
        {
            for(int i = 0; i < rewards.Count; i++)
            {
                rewards[i].gameObject.SetActive(false);
            }

            perks.gameObject.SetActive(false);
            skins.gameObject.SetActive(false);

            gameObject.SetActive(false);
        }

        public void SetPartyMember(PartyMember partyMember)
        {
            playerNameBox.text = partyMember.WELVEREN_Name;
        }

        public void AddReward(Perk_Data unlocked)
        {
            gameObject.SetActive(true);

            perks.gameObject.SetActive(true);
            var button = GetAvailableButton();

            button.UpdateButton(unlocked);
            // Reparenting moves the button into the perk grid, whose layout then positions it
            // among the others.
            button.transform.parent = perkGrid.transform;
        }

        public void AddReward(Skin_Data unlocked)
        {
            gameObject.SetActive(true);

            skins.gameObject.SetActive(true);
            var button = GetAvailableButton();

            button.UpdateButton(unlocked);
            button.transform.parent = skinGrid.transform;
        }

        public ProfileScreenButton GetAvailableButton()
        {
            for(int i = 0; i < rewards.Count; i++)
            {
                // activeSelf marks a button as in use; any inactive button is free for reuse.
                if (!rewards[i].gameObject.activeSelf)
                {
                    rewards[i].gameObject.SetActive(true);
                    return rewards[i];
                }
            }

            // All pooled buttons are in use, so rewards[0] is cloned under its current parent. The
            // caller then reparents the clone to the right grid.
            var button = Instantiate(rewards[0], rewards[0].transform.parent);
            button.gameObject.SetActive(true);
            rewards.Add(button);
            return button;
        }
    }
}
