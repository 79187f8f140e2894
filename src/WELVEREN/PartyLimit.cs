/*
 * Each frame, disables a button and shows a warning while the party has more members than limit. A
 * party of exactly limit members still passes, so with limit 2, three members block the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PartyLimit : MonoBehaviour
    {
        public int limit = 2;
        public Button myButt;
        public Text myWarning;

        void Update()
        {
            if (PartyManager.instance.PartyMembers.Count > limit)
            {
                myWarning.enabled=true;
                myButt.interactable = false;
            }
            else
            {
                myButt.interactable = true;
                myWarning.enabled=false;
            }
        }
    }
}
