/*
 * Shows a one-time notice that cross-platform play is on by default. Update polls the first party
 * member's gameplay save each frame. CheckCrossPlatform shows the prompt, sets the save's
 * ShowedCrossPlayPromptOnce flag and saves the game, so the notice does not repeat in later
 * sessions. Meanwhile, showedOnce stops repeats within this component's lifetime.
 */
using UnityEngine;

namespace WELVEREN
{
    public class CrossPlatformChecker : MonoBehaviour
    {
        [SerializeField] private bool isOn;
        private bool showedOnce;

        private void Update()
        {
            if(showedOnce == false)
            if(PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.crossPlayEnabled == true)
            if(PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.ShowedCrossPlayPromptOnce == false)
            {
                CheckCrossPlatform();
            }
        }

        private void CheckCrossPlatform()
        {
            if (showedOnce == true)
                return;

            if (NetworkManager.instance == null)
                return;

            if (PartyManager.instance.PartyMembers.Count == 0)
                return;
            
            // isOn is refreshed from the saved setting on each check.
            isOn = PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.crossPlayEnabled;

            if(PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.ShowedCrossPlayPromptOnce == false)
            {
                if(isOn == true)
                {
                    // This is set before the prompt and save, so every later call returns at the
                    // guard at the top.
                    showedOnce = true;
                    Prompt.DisplayPrompt("Cross Platfrom Play", "Cross Platform Play is enabled by default. To turn off Cross Platform, go to the Gameplay Options.", "Ok Daddy", "");
                    PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.ShowedCrossPlayPromptOnce = true;
                    PartyManager.instance.PartyMembers[0].SaveGame();
                }
            }
        }
    }
}
