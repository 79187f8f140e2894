/*
 * Moves a Scrollbar from party members' menu scroll input. It scans the members in list order and
 * uses the first non-zero Scroll value, so an earlier member's input wins when several scroll at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

namespace Michsky.UI.Zone
{
    public class ScrollGamepadManager : MonoBehaviour
    {
        [Header("SLIDER")]
        public Scrollbar scrollbarObject;
        public float changeValue = 1.5f;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which fills the
        /// field from the same GameObject.
        /// </summary>
        void Reset()
        {
            scrollbarObject = GetComponent<Scrollbar>();
        }

        void Update()
        {
            PartyMember input;
            float scrollInput = 0f;

            for(int i=0; i<PartyManager.instance.PartyMembers.Count; i++)
            {
                input = PartyManager.instance.PartyMembers[i];
                scrollInput = input.MenuControls.Scroll;
                if(scrollInput != 0f)
                {
                    break;
                }
            }

            // Only values of exactly 1 or -1 move the bar. The step is scaled by frame time: at 60
            // frames per second, 1.5 × 0.0167 ≈ 0.025 per frame.
            if (scrollInput == 1) { scrollbarObject.value += changeValue * Time.deltaTime; }
            else if (scrollInput == -1) { scrollbarObject.value -= changeValue * Time.deltaTime; }
        }
    }
}
